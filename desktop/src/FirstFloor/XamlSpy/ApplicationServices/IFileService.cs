namespace FirstFloor.XamlSpy.ApplicationServices
{
    /// <summary>Opens files for the user, in the host's editor or with a program of the user's choice.</summary>
    public interface IFileService
    {
        void OpenFile(string localPath, bool openWith);
    }
}
