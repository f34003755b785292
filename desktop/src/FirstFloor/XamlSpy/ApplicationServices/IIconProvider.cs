using System.Windows.Media;

namespace FirstFloor.XamlSpy.ApplicationServices
{
    /// <summary>Icons from the host's resources, by path.</summary>
    public interface IIconProvider
    {
        ImageSource GetIcon(string path);
    }
}
