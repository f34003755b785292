/*
 * Menu command 275 that opens the options dialog through the imported dialog service.
 */
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.ApplicationServices;
using FirstFloor.XamlSpy.VisualStudio.Shell;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    [Export(typeof (ShellCommand))]
    public class ShowXamlSpyOptionsCommand : ShellCommand
    {
        public ShowXamlSpyOptionsCommand()
            : base(CommandIdentifiers.XamlSpyCommandSet, 275, null)
        {
        }

        [Import]
        private IDialogService DialogService { get; set; }

        /// <inheritdoc />
        protected override void OnExecute(object parameter)
        {
            // DialogService is set by MEF import before the command can be executed.
            DialogService.ShowOptions();
        }
    }
}
