namespace FirstFloor.XamlSpy
{
    /// <summary>What the host application does when it starts.</summary>
    public interface IStartHostSettings
    {
        bool CheckForUpdates { get; }

        /// <summary>Whether the explorer connects to the desktop service.</summary>
        bool ConnectToService { get; }
    }
}
