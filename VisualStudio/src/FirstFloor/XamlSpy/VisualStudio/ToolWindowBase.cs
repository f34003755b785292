/*
 * Base for the extension's tool windows. Once the shell creates a window, its content is composed
 * from the package's MEF container, which fills the content's imports. Every exported ShellCommand
 * not marked global is then added to the window's own menu service, so those commands respond
 * while that window is active.
 */
namespace FirstFloor.XamlSpy.VisualStudio
{
    using FirstFloor.XamlSpy.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Design;
    using System.Linq;

    public abstract class ToolWindowBase : ToolWindowPane
    {
        public ToolWindowBase() : base(null)
        {
        }

        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();
            CompositionContainer container = ((XamlSpyPowerToolsPackage) this.Package).GetCompositionContainer();
            container.ComposeParts(new object[] { this.Content });
            OleMenuCommandService service = this.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (service != null)
            {
                foreach (ShellCommand command in container.GetExportedValues<ShellCommand>().Where<ShellCommand>(command => !command.IsGlobalCommand))
                {
                    service.AddCommand(command.GetMenuCommand());
                }
            }
        }
    }
}
