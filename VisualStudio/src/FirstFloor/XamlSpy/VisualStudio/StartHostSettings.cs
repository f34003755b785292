/*
 * Exports IStartHostSettings through MEF with both settings fixed to true, so update checks and
 * the service connection are always on.
 */
namespace FirstFloor.XamlSpy.VisualStudio
{
    using System.ComponentModel.Composition;

    [Export(typeof(IStartHostSettings))]
    public class StartHostSettings : IStartHostSettings
    {
        public bool CheckForUpdates
        {
            get
            {
                return true;
            }
        }

        public bool ConnectToService
        {
            get
            {
                return true;
            }
        }
    }
}
