using System.ComponentModel.Composition;

namespace FirstFloor.XamlSpy.Presentation.Mui
{
    /// <summary>
    /// The about page's view model: it hands the page the host's update checker, the part the host
    /// exports as "UpdateChecker" (version text and check command), when there is one.
    /// </summary>
    [Export]
    public sealed class AboutViewModel
    {
        [Import("UpdateChecker", AllowDefault = true)]
        public object UpdateChecker { get; private set; }
    }
}
