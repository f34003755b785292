namespace FirstFloor.XamlSpy.VisualStudio.Shell.Options
{
    /// <summary>
    /// The build configuration list's default and separator.
    /// </summary>
    internal static class Constants
    {
        public const string Debug = "Debug";

        public const string Semicolon = ";";
    }
}
