/*
 * Enumerations shared by the agent and the inspection tool; every member has an explicit number.
 */
namespace FirstFloor.XamlSpy {
    public enum ClientType {
        Explorer = 0,
        Application = 1,
    }

    public enum CollectionType {
        None = 0,
        ReadOnlyCollection = 1,
        EditableCollection = 2,
    }

    public enum LogicalFileSystemType {
        None = 0,
        ApplicationPackage = 1,
        IsolatedStorageFile = 2,
    }

    public enum PathCollisionOption {
        GenerateUniqueName = 0,
        ReplaceExisting = 1,
        FailIfExists = 2,
        OpenIfExists = 3,
    }

    public enum PerformanceMonitorType {
        Default = 0,
        ByteUsage = 1,
        Percentage = 2,
    }

    public enum Platform {
        Silverlight = 0,
        WindowsPhone = 1,
        WinRt = 2,
        Wpf = 3,
        Xbox360 = 4,
        XboxOne = 5,
        Android = 6,
        IOS = 7,
        MacOS = 8,
    }

    /// <summary>
    /// Unknown is zero and therefore the default. PropertyValueCollector sets Inherited, Local or
    /// LocalBinding when it can tell the source.
    /// </summary>
    public enum PropertyValueSource {
        Unknown = 0,
        Inherited = 1,
        Local = 2,
        LocalBinding = 3,
    }

    public enum SelectionBorderThickness {
        None = 0,
        Thin = 1,
        Thick = 2,
    }

    /// <summary>
    /// VirtualFileSystemInfo serializes this enum and LogicalFileSystemType, so renaming or
    /// renumbering their members can change what the tool reads.
    /// </summary>
    public enum VirtualFileSystemType {
        Unknown = 0,
        AssemblyFile = 1,
        LocalFileFolder = 2,
        ZipFile = 3,
    }
}
