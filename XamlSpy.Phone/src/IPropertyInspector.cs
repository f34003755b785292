/// <summary>
/// Contract with three parameterless members: CanHandle, GetValue and Reset.
/// </summary>
internal interface IPropertyInspector {
    bool CanHandle();
    object GetValue();
    void Reset();
}
