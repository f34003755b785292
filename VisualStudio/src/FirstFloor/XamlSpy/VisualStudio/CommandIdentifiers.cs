using System;

namespace FirstFloor.XamlSpy.VisualStudio
{
    /// <summary>
    /// The package's command set (guidXamlSpyPowerToolsCmdSet in Menus.vsct). The commands ask for
    /// it under three names; their ids share one range, so the three are one GUID.
    /// </summary>
    internal static class CommandIdentifiers
    {
        public const string guidXamlSpyPowerToolsCmdSetString = "7957ba0e-98e4-48c2-b425-565639dec24e";

        public static readonly Guid guidXamlSpyPowerToolsCmdSet = new Guid(guidXamlSpyPowerToolsCmdSetString);

        public static readonly Guid XamlSpyCommandSet = guidXamlSpyPowerToolsCmdSet;

        public static readonly Guid CommandSet = guidXamlSpyPowerToolsCmdSet;
    }
}
