namespace FirstFloor.XamlSpy.VisualStudio.Shell
{
    using FirstFloor.XamlSpy.Presentation;
    using Microsoft.VisualStudio;
    using System.ComponentModel.Composition;

    public class ShellCommands
    {
        /// <summary>
        /// MEF calls this constructor and supplies the ExplorerViewModel export, and every command
        /// built here works against that one instance.
        /// </summary>
        [ImportingConstructor]
        public ShellCommands(ExplorerViewModel explorer)
        {
            // Each GUID and number pair is the identity the shell uses to route an item to this
            // handler, so it must stay unique within its group. AddApp does not set
            // HideWhenDisabled, so it greys out instead of vanishing.
            this.AddApp = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x125, explorer.Apps.AddAppCommand);
            // The string is handed to AddFolderCommand on every status check and every run,
            // because menu clicks supply no argument.
            this.AddFolder = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x114, explorer.FileSystem.AddFolderCommand) {
                HideWhenDisabled = true,
                CommandParameter = "name"
            };
            // AddTextFile and AddXmlFile wrap the same AddFileCommand and differ only in the
            // parameter, "text" or "xml", which is the only thing that separates the two menu
            // items when the command runs.
            this.AddTextFile = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x115, explorer.FileSystem.AddFileCommand) {
                HideWhenDisabled = true,
                CommandParameter = "text"
            };
            this.AddXmlFile = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x116, explorer.FileSystem.AddFileCommand) {
                HideWhenDisabled = true,
                CommandParameter = "xml"
            };
            this.Backup = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x111, explorer.FileSystem.BackupCommand) {
                HideWhenDisabled = true
            };
            // 310 is decimal, which is 0x136, between RefreshProperties at 0x133 and
            // ResetPropertyValue at 0x137. Likewise 260 is 0x104 and 150 is 0x96.
            this.ClearPropertyValue = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 310, explorer.ClearSelectedPropertyValueCommand);
            // Copy, Cut, Delete, Paste, Rename and Help use the shell's standard command set
            // rather than the extension's group. Once a tool window registers them, the shell's
            // own items and keys for these actions reach the explorer.
            this.Copy = new ShellCommand(VSConstants.GUID_VSStandardCommandSet97, 15, explorer.FileSystem.CopyCommand) {
                HideWhenDisabled = true
            };
            this.Cut = new ShellCommand(VSConstants.GUID_VSStandardCommandSet97, 0x10, explorer.FileSystem.CutCommand) {
                HideWhenDisabled = true
            };
            this.Delete = new ShellCommand(VSConstants.GUID_VSStandardCommandSet97, 0x11, explorer.FileSystem.DeleteCommand) {
                HideWhenDisabled = true
            };
            // The navigation items do not set HideWhenDisabled, so they stay visible but disabled
            // when there is nowhere to go.
            this.GoBack = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 260, explorer.GoBackCommand);
            this.GoForward = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x105, explorer.GoForwardCommand);
            this.GoHome = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x106, explorer.GoHomeCommand);
            this.Help = new ShellCommand(VSConstants.GUID_VSStandardCommandSet97, 0x179, explorer.HelpCommand);
            this.OpenFile = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x108, explorer.FileSystem.OpenFileCommand) {
                HideWhenDisabled = true
            };
            this.OpenFileWith = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x109, explorer.FileSystem.OpenFileWithCommand) {
                HideWhenDisabled = true
            };
            this.OpenFolder = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x110, explorer.FileSystem.OpenFolderCommand) {
                HideWhenDisabled = true
            };
            this.OpenWithDotPeek = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x118, explorer.Decompiler.OpenWithCommand) {
                HideWhenDisabled = true,
                CommandParameter = explorer.Decompiler.DotPeek
            };
            this.OpenWithILSpy = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x119, explorer.Decompiler.OpenWithCommand) {
                HideWhenDisabled = true,
                CommandParameter = explorer.Decompiler.ILSpy
            };
            this.OpenWithJustDecompile = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x120, explorer.Decompiler.OpenWithCommand) {
                HideWhenDisabled = true,
                CommandParameter = explorer.Decompiler.JustDecompile
            };
            this.OpenWithReflector = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x121, explorer.Decompiler.OpenWithCommand) {
                HideWhenDisabled = true,
                CommandParameter = explorer.Decompiler.Reflector
            };
            this.Paste = new ShellCommand(VSConstants.GUID_VSStandardCommandSet97, 0x1a, explorer.FileSystem.PasteCommand) {
                HideWhenDisabled = true
            };
            this.RefreshNode = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x103, explorer.RefreshNodeCommand);
            this.RefreshProperties = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x133, explorer.RefreshNodePropertiesCommand);
            this.Rename = new ShellCommand(VSConstants.GUID_VSStandardCommandSet97, 150, explorer.RenameCommand) {
                HideWhenDisabled = true
            };
            this.ResetPropertyValue = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x137, explorer.ResetSelectedPropertyValueCommand);
            this.Restore = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x112, explorer.FileSystem.RestoreCommand) {
                HideWhenDisabled = true
            };
            this.ScopeToThis = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x107, explorer.ScopeToThisCommand);
            this.StartApp = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x123, explorer.Apps.StartAppCommand) {
                HideWhenDisabled = true
            };
            this.StartAndSpyApp = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x124, explorer.Apps.StartAndSpyAppCommand) {
                HideWhenDisabled = true
            };
            // For example, when ViewXamlCommand.CanExecute returns false, HideWhenDisabled makes
            // the status query set both Enabled and Visible to false.
            this.ViewXaml = new ShellCommand(CommandIdentifiers.guidXamlSpyPowerToolsCmdSet, 0x122, explorer.UserInterface.ViewXamlCommand) {
                HideWhenDisabled = true
            };
        }

        /// <summary>
        /// Every property is exported under the ShellCommand contract, so ToolWindowBase's
        /// GetExportedValues&lt;ShellCommand&gt; picks them all up without naming any of them.
        /// </summary>
        [Export]
        public ShellCommand AddApp { get; private set; }

        [Export]
        public ShellCommand AddFolder { get; private set; }

        [Export]
        public ShellCommand AddTextFile { get; private set; }

        [Export]
        public ShellCommand AddXmlFile { get; private set; }

        [Export]
        public ShellCommand Backup { get; private set; }

        [Export]
        public ShellCommand ClearPropertyValue { get; private set; }

        [Export]
        public ShellCommand Copy { get; private set; }

        [Export]
        public ShellCommand Cut { get; private set; }

        [Export]
        public ShellCommand Delete { get; private set; }

        [Export]
        public ShellCommand GoBack { get; private set; }

        [Export]
        public ShellCommand GoForward { get; private set; }

        [Export]
        public ShellCommand GoHome { get; private set; }

        [Export]
        public ShellCommand Help { get; private set; }

        [Export]
        public ShellCommand OpenFile { get; private set; }

        [Export]
        public ShellCommand OpenFileWith { get; private set; }

        [Export]
        public ShellCommand OpenWithDotPeek { get; private set; }

        [Export]
        public ShellCommand OpenWithILSpy { get; private set; }

        [Export]
        public ShellCommand OpenWithJustDecompile { get; private set; }

        [Export]
        public ShellCommand OpenWithReflector { get; private set; }

        [Export]
        public ShellCommand OpenFolder { get; private set; }

        [Export]
        public ShellCommand Paste { get; private set; }

        [Export]
        public ShellCommand RefreshNode { get; private set; }

        [Export]
        public ShellCommand RefreshProperties { get; private set; }

        [Export]
        public ShellCommand Rename { get; private set; }

        [Export]
        public ShellCommand ResetPropertyValue { get; private set; }

        [Export]
        public ShellCommand Restore { get; private set; }

        [Export]
        public ShellCommand ScopeToThis { get; private set; }

        [Export]
        public ShellCommand StartApp { get; private set; }

        [Export]
        public ShellCommand StartAndSpyApp { get; private set; }

        [Export]
        public ShellCommand ViewXaml { get; private set; }
    }
}
