/// <summary>
/// Contract for types that hand out an IPropertyInspector.
/// </summary>
internal interface IInspectorProvider {
    IPropertyInspector GetInspector();
}
