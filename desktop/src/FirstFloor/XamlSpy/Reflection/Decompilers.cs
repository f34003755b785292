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
        private readonly string[] exeNames;

        protected DecompilerBase(string displayName, params string[] exeNames)
        {
            DisplayName = displayName;
            this.exeNames = exeNames;
        }

        public string DisplayName { get; private set; }

        public bool IsValidExePath(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path) && exeNames.Contains(Path.GetFileName(path), StringComparer.OrdinalIgnoreCase);
        }

        public abstract string GetExePath(Config config);

        public void Open(string exePath, string assemblyPath)
        {
            Process.Start(new ProcessStartInfo(exePath, "\"" + assemblyPath + "\"") { UseShellExecute = false });
        }
    }

    public class DotPeek : DecompilerBase
    {
        public DotPeek() : base("dotPeek", "dotPeek.exe", "dotPeek32.exe", "dotPeek64.exe") { }

        public override string GetExePath(Config config)
        {
            return config.Decompiler.DotPeekPath;
        }
    }

    public class ILSpy : DecompilerBase
    {
        public ILSpy() : base("ILSpy", "ILSpy.exe") { }

        public override string GetExePath(Config config)
        {
            return config.Decompiler.ILSpyPath;
        }
    }

    public class JustDecompile : DecompilerBase
    {
        public JustDecompile() : base("JustDecompile", "JustDecompile.exe") { }

        public override string GetExePath(Config config)
        {
            return config.Decompiler.JustDecompilePath;
        }
    }

    public class Reflector : DecompilerBase
    {
        public Reflector() : base("Reflector", "Reflector.exe") { }

        public override string GetExePath(Config config)
        {
            return config.Decompiler.ReflectorPath;
        }
    }
}
