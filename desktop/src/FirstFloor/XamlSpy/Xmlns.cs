namespace FirstFloor.XamlSpy
{
    /// <summary>
    /// Marks the desktop library's core assembly, which the hosts add to their composition
    /// catalogs by this type.
    /// </summary>
    public sealed class Xmlns
    {
        private Xmlns()
        {
        }
    }
}
