/// <summary>
/// Contract with a single parameterless Refresh method.
/// </summary>
internal interface IRefreshable {
    void Refresh();
}
