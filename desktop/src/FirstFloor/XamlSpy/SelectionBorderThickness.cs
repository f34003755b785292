namespace FirstFloor.XamlSpy
{
    /// <summary>
    /// The border of the selection highlight; the same names and values as the in-app clients'
    /// enum, which receives it in their selection settings.
    /// </summary>
    public enum SelectionBorderThickness
    {
        None = 0,
        Thin = 1,
        Thick = 2,
    }
}
