namespace FirstFloor.XamlSpy.Platforms.Packaging
{
    /// <summary>The runtime a rebuilt package is meant for.</summary>
    public enum Platform
    {
        /// <summary>The desktop tool's embedded browser.</summary>
        Desktop
    }
}
