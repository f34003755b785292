/*
 * Enabling the in-app client in a Visual Studio project: the project is saved, its file edited
 * by XamlSpyProjectFile (Visual Studio then reloads it), and the project's icon read from its
 * hierarchy.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using EnvDTE;
using FirstFloor.XamlSpy.VisualStudio.Shell;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    public static class ProjectExtensions
    {
        public static bool CanManageXamlSpy(this Project project)
        {
            var path = GetProjectPath(project);
            return path != null && XamlSpyProjectFile.GetClientAssemblyName(XDocument.Load(path)) != null;
        }

        public static bool IsConnected(this Project project)
        {
            var path = GetProjectPath(project);
            return path != null && XamlSpyProjectFile.IsConnected(XDocument.Load(path));
        }

        /// <summary>
        /// Enables the client for the build configurations when the project lacks it, else
        /// disables it, and tells the log which.
        /// </summary>
        public static void ManageXamlSpy(this Project project, string buildConfig, TextWriter log)
        {
            var path = GetProjectPath(project);
            if (path == null)
            {
                throw new InvalidOperationException("The project \"" + project.Name + "\" has no project file.");
            }
            project.Save();
            var document = XDocument.Load(path, LoadOptions.PreserveWhitespace);
            var clientDirectory = Path.GetDirectoryName(typeof(ProjectExtensions).Assembly.Location);
            var enabled = XamlSpyProjectFile.Toggle(document, buildConfig, clientDirectory);
            document.Save(path);
            log.WriteLine(enabled ? "XAML Spy enabled in \"{0}\" for {1}." : "XAML Spy disabled in \"{0}\".", project.Name, buildConfig);
        }

        /// <summary>
        /// The icon the solution explorer shows for the project, or null when it has none.
        /// </summary>
        public static ImageSource GetIconSource(this Project project, SpyServiceProvider serviceProvider)
        {
            var solution = serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution;
            IVsHierarchy hierarchy;
            object handle;
            if (solution == null
                || solution.GetProjectOfUniqueName(project.UniqueName, out hierarchy) != VSConstants.S_OK
                || hierarchy.GetProperty((uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_IconHandle, out handle) != VSConstants.S_OK
                || handle == null)
            {
                return null;
            }
            var icon = Imaging.CreateBitmapSourceFromHIcon(new IntPtr(Convert.ToInt64(handle)), Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            icon.Freeze();
            return icon;
        }

        private static string GetProjectPath(Project project)
        {
            var path = project.FullName;
            return !string.IsNullOrEmpty(path) && File.Exists(path) ? path : null;
        }
    }
}
