/*
 * Adapts a WPF ICommand to a shell menu command. GetMenuCommand builds one OleMenuCommand under
 * the stored group and id. Its invoke handler runs the wrapped command with CommandParameter. Its
 * status query sets Enabled from CanExecute, and with HideWhenDisabled also sets Visible. With no
 * wrapped command, it is always enabled and does nothing when run.
 */
namespace FirstFloor.XamlSpy.VisualStudio.Shell
{
    using FirstFloor.ModernUI.Presentation;
    using Microsoft.VisualStudio.Shell;
    using System;
    using System.ComponentModel.Design;
    using System.Windows.Input;

    public class ShellCommand : CommandBase
    {
        private System.ComponentModel.Design.CommandID commandId;
        private System.Windows.Input.ICommand innerCommand;
        private bool isGlobalCommand;
        private OleMenuCommand menuCommand;
        /// <summary>
        /// Fixed argument passed to both CanExecute and Execute of the wrapped command, since menu
        /// clicks carry no argument of their own.
        /// </summary>
        private object parameter;
        private bool hideWhenDisabled;

        public ShellCommand(Guid menuGroup, int commandId, System.Windows.Input.ICommand command = null)
        {
            this.commandId = new System.ComponentModel.Design.CommandID(menuGroup, commandId);
            this.innerCommand = command;
        }

        public override bool CanExecute(object parameter)
        {
            return ((this.innerCommand == null) || this.innerCommand.CanExecute(parameter));
        }

        public OleMenuCommand GetMenuCommand()
        {
            // Created once and cached, so every caller registers the same OleMenuCommand and its
            // handlers are attached only once.
            if (this.menuCommand == null)
            {
                this.menuCommand = new OleMenuCommand(delegate (object o, EventArgs args) {
                    this.OnExecute(this.CommandParameter);
                }, this.commandId);
                this.menuCommand.BeforeQueryStatus += delegate (object o, EventArgs args) {
                    // The shell raises this before showing the item, so enablement is read fresh
                    // each time rather than tracked through CanExecuteChanged.
                    this.OnBeforeQueryStatus(this.menuCommand);
                };
            }
            return this.menuCommand;
        }

        protected virtual void OnBeforeQueryStatus(OleMenuCommand cmd)
        {
            cmd.Enabled = this.CanExecute(this.CommandParameter);
            if (this.HideWhenDisabled)
            {
                cmd.Visible = cmd.Enabled;
            }
        }

        protected override void OnExecute(object parameter)
        {
            if (this.innerCommand != null)
            {
                this.innerCommand.Execute(parameter);
            }
        }

        public object CommandParameter
        {
            get
            {
                return this.parameter;
            }
            set
            {
                this.parameter = value;
            }
        }

        public bool HideWhenDisabled
        {
            get
            {
                return this.hideWhenDisabled;
            }
            set
            {
                this.hideWhenDisabled = value;
            }
        }

        /// <summary>
        /// Non-global commands are added by each tool window itself, so the package adds only
        /// the global ones.
        /// </summary>
        public bool AutoAddCommand
        {
            get
            {
                return !this.isGlobalCommand;
            }
        }

        public bool IsGlobalCommand
        {
            get
            {
                return this.isGlobalCommand;
            }
            // Only subclasses can set this; ToolWindowBase skips global commands when it registers
            // its own.
            protected set
            {
                this.isGlobalCommand = value;
            }
        }
    }
}
