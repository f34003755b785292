using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FirstFloor.XamlSpy.Configuration;

namespace FirstFloor.XamlSpy.Reflection
{
    /// <summary>A decompiler that opens an assembly: the program at the path the settings give.</summary>
    public interface IDecompiler
    {
        string DisplayName { get; }

        /// <summary>Whether the path names an existing program file of this decompiler.</summary>
        bool IsValidExePath(string path);

        /// <summary>The path of the program, as the settings give it; null when none is set.</summary>
        string GetExePath(Config config);

        /// <summary>Starts the decompiler with the assembly file.</summary>
        void Open(string exePath, string assemblyPath);
    }

    /// <summary>A decompiler known by the names of its program files.</summary>
    public abstract class DecompilerBase : IDecompiler
    {
        private readonly Func<DecompilerSection, string> exePath;
        private readonly string[] exeNames;

        /// <param name="exePath">Reads the program's path from the decompiler settings.</param>
        protected DecompilerBase(string displayName, Func<DecompilerSection, string> exePath, params string[] exeNames)
        {
            DisplayName = displayName;
            this.exePath = exePath;
            this.exeNames = exeNames;
        }

        public string DisplayName { get; private set; }

        public bool IsValidExePath(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path) && exeNames.Contains(Path.GetFileName(path), StringComparer.OrdinalIgnoreCase);
        }

        public string GetExePath(Config config)
        {
            return exePath(config.Decompiler);
        }

        public void Open(string exePath, string assemblyPath)
        {
            Process.Start(new ProcessStartInfo(exePath, "\"" + assemblyPath + "\"") { UseShellExecute = false });
        }
    }

    public class DotPeek : DecompilerBase
    {
        public DotPeek() : base("dotPeek", d => d.DotPeekPath, "dotPeek.exe", "dotPeek32.exe", "dotPeek64.exe") { }
    }

    public class ILSpy : DecompilerBase
    {
        public ILSpy() : base("ILSpy", d => d.ILSpyPath, "ILSpy.exe") { }
    }

    public class JustDecompile : DecompilerBase
    {
        public JustDecompile() : base("JustDecompile", d => d.JustDecompilePath, "JustDecompile.exe") { }
    }

    public class Reflector : DecompilerBase
    {
        public Reflector() : base("Reflector", d => d.ReflectorPath, "Reflector.exe") { }
    }
}
