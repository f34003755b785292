/*
 * The settings of the desktop tools, kept as XML in a file in the user's application data folder.
 * Each section is a plain object; the colours are stored as text (#AARRGGBB) and read as WPF
 * colours through Config.Colors.cs. A missing file gives the defaults; Save writes back to the
 * file the settings came from and then raises Saved.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using FirstFloor.XamlSpy.IO;

namespace FirstFloor.XamlSpy.Configuration
{
    [XmlRoot("Config")]
    public partial class Config
    {
        public const string FileName = "config.xml";

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Config));

        private string path;

        public BrowserSection Browser { get; set; } = new BrowserSection();

        public MuiSection Mui { get; set; } = new MuiSection();

        public GeneralSection General { get; set; } = new GeneralSection();

        public HighlightSection Highlight { get; set; } = new HighlightSection();

        public ExplorerSection Explorer { get; set; } = new ExplorerSection();

        public ServiceSection Service { get; set; } = new ServiceSection();

        public DecompilerSection Decompiler { get; set; } = new DecompilerSection();

        /// <summary>Raised after the settings were written.</summary>
        public event EventHandler Saved;

        /// <summary>The settings file in the user's application data folder.</summary>
        public static string DefaultPath
        {
            get { return Path.Combine(IOUtility.GetAppDataFolder(null), FileName); }
        }

        public static Config Load()
        {
            return Load(DefaultPath);
        }

        /// <summary>Reads the settings at path; a missing file gives the defaults.</summary>
        public static Config Load(string path)
        {
            var config = Read(path) ?? new Config();
            config.path = path;
            return config;
        }

        /// <summary>Reads the file again into this instance, so every holder sees the stored values.</summary>
        public void Reload()
        {
            var stored = Read(path) ?? new Config();
            Browser = stored.Browser;
            Mui = stored.Mui;
            General = stored.General;
            Highlight = stored.Highlight;
            Explorer = stored.Explorer;
            Service = stored.Service;
            Decompiler = stored.Decompiler;
        }

        public void Save()
        {
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder)) {
                Directory.CreateDirectory(folder);
            }
            using (var stream = File.Create(path)) {
                Serializer.Serialize(stream, this);
            }
            Saved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Saves, handing back the failure instead of throwing it.</summary>
        public bool TrySave(out Exception error)
        {
            try {
                Save();
                error = null;
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException) {
                error = ex;
                return false;
            }
        }

        private static Config Read(string path)
        {
            if (!File.Exists(path)) {
                return null;
            }
            using (var stream = File.OpenRead(path)) {
                return (Config)Serializer.Deserialize(stream);
            }
        }
    }

    public class BrowserSection
    {
        public string HomePageUrl { get; set; }

        public bool RewriteEntrypoint { get; set; }
    }

    public partial class MuiSection
    {
        /// <summary>"dark" or "light", as the appearance settings write it.</summary>
        public string Theme { get; set; } = "dark";

        public bool UseSmallFont { get; set; }

        [XmlElement("AccentColor")]
        public string AccentColorText { get; set; } = "#FF1BA1E2";
    }

    public class GeneralSection
    {
        public bool CheckForUpdates { get; set; } = true;

        /// <summary>The build configurations, separated by ';', in which projects get the tool.</summary>
        public string BuildConfiguration { get; set; } = "Debug";

        public bool GenerateXamlSourceCodeLineInfo { get; set; } = true;

        public bool RenderCuesInPopup { get; set; }
    }

    public partial class HighlightSection
    {
        public bool Animate { get; set; } = true;

        public bool Fill { get; set; } = true;

        public bool Tooltip { get; set; } = true;

        public SelectionBorderThickness BorderThickness { get; set; } = SelectionBorderThickness.Thin;

        [XmlElement("Color")]
        public string ColorText { get; set; } = "#FFFF0000";
    }

    public class ExplorerSection
    {
        public bool AutoCollapseAll { get; set; } = true;

        public bool AutoGotoSource { get; set; }

        public bool AutoSelectTemplatedParent { get; set; } = true;

        public bool ShowNoAppsMessage { get; set; } = true;
    }

    public class ServiceSection
    {
        public const int DefaultPort = 4530;

        /// <summary>The address the service listens on; empty for every local address.</summary>
        public string Address { get; set; } = string.Empty;

        public int Port { get; set; } = DefaultPort;

        public string Password { get; set; } = string.Empty;

        public string PreferredNonLocalAddress { get; set; }

        public bool EnablePolicyServer { get; set; }

        public bool AllowRemoteConnections { get; set; }
    }

    public class DecompilerSection
    {
        public string DotPeekPath { get; set; }

        public string ILSpyPath { get; set; }

        public string JustDecompilePath { get; set; }

        public string ReflectorPath { get; set; }
    }
}
