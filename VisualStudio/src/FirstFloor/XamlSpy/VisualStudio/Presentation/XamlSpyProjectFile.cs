/*
 * The edit that enables or disables the in-app client in a project file, free of Visual Studio
 * and WPF. Enabling adds a reference to the client that fits the project (the Windows Store client
 * XamlSpy.WinRT, or the Windows Phone client XamlSpy.Phone) in one ItemGroup per build
 * configuration of the ';'-list, conditioned on $(Configuration); disabling removes those
 * references and the groups they leave empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    public static class XamlSpyProjectFile
    {
        public const string WindowsStoreClient = "XamlSpy.WinRT";

        public const string WindowsPhoneClient = "XamlSpy.Phone";

        /// <summary>
        /// The client for the project's platform, or null when the project is of no platform the
        /// clients serve.
        /// </summary>
        public static string GetClientAssemblyName(XDocument project)
        {
            var platform = GetProperty(project, "TargetPlatformIdentifier");
            var framework = GetProperty(project, "TargetFrameworkIdentifier");
            if (string.Equals(platform, "Windows", StringComparison.OrdinalIgnoreCase))
            {
                return WindowsStoreClient;
            }
            if (string.Equals(framework, "WindowsPhone", StringComparison.OrdinalIgnoreCase))
            {
                return WindowsPhoneClient;
            }
            return null;
        }

        public static bool IsConnected(XDocument project)
        {
            return GetClientReferences(project).Any();
        }

        /// <summary>
        /// The build configurations of a ';'-list, trimmed, empty entries dropped.
        /// </summary>
        public static string[] GetBuildConfigurations(string buildConfigurations)
        {
            return (buildConfigurations ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).Where(c => c.Length > 0).ToArray();
        }

        /// <summary>
        /// Disables the client when the project references it, else enables it for each build
        /// configuration with the client assembly taken from clientDirectory. Returns whether the
        /// client is now enabled.
        /// </summary>
        public static bool Toggle(XDocument project, string buildConfigurations, string clientDirectory)
        {
            if (IsConnected(project))
            {
                Disable(project);
                return false;
            }
            Enable(project, buildConfigurations, clientDirectory);
            return true;
        }

        public static void Enable(XDocument project, string buildConfigurations, string clientDirectory)
        {
            var client = GetClientAssemblyName(project);
            if (client == null)
            {
                throw new NotSupportedException("XAML Spy supports Windows Store and Windows Phone projects only.");
            }
            var configurations = GetBuildConfigurations(buildConfigurations);
            if (configurations.Length == 0)
            {
                throw new ArgumentException("No build configuration is given.", "buildConfigurations");
            }
            XNamespace ns = project.Root.Name.Namespace;
            foreach (var configuration in configurations)
            {
                project.Root.Add(new XElement(ns + "ItemGroup",
                    new XAttribute("Condition", " '$(Configuration)' == '" + configuration + "' "),
                    new XElement(ns + "Reference",
                        new XAttribute("Include", client),
                        new XElement(ns + "HintPath", Path.Combine(clientDirectory, client + ".dll")))));
            }
        }

        public static void Disable(XDocument project)
        {
            foreach (var reference in GetClientReferences(project).ToArray())
            {
                var group = reference.Parent;
                reference.Remove();
                if (!group.HasElements)
                {
                    group.Remove();
                }
            }
        }

        private static IEnumerable<XElement> GetClientReferences(XDocument project)
        {
            return project.Root.Descendants(project.Root.Name.Namespace + "Reference").Where(r => IsClient((string)r.Attribute("Include")));
        }

        private static bool IsClient(string include)
        {
            var name = (include ?? string.Empty).Split(',')[0].Trim();
            return name == WindowsStoreClient || name == WindowsPhoneClient;
        }

        private static string GetProperty(XDocument project, string name)
        {
            var property = project.Root.Elements(project.Root.Name.Namespace + "PropertyGroup").Elements(project.Root.Name.Namespace + name).FirstOrDefault();
            return property == null ? null : property.Value.Trim();
        }
    }
}
