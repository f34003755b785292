using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace FirstFloor.XamlSpy.Presentation.Mui
{
    /// <summary>Exports a command that links run through the uri given here, such as "cmd://browseroptions".</summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class CommandAttribute : ExportAttribute
    {
        public const string CommandContract = "FirstFloor.XamlSpy.Command";

        public CommandAttribute(string commandUri)
            : base(CommandContract, typeof(ICommand))
        {
            CommandUri = commandUri;
        }

        public string CommandUri { get; private set; }
    }

    /// <summary>The metadata a command export carries.</summary>
    public interface ICommandMetadata
    {
        string CommandUri { get; }
    }
}
