namespace FirstFloor.XamlSpy
{
    /// <summary>What the host application does when it starts.</summary>
    public interface IStartHostSettings
    {
        bool CheckForUpdates { get; }
    }
}
