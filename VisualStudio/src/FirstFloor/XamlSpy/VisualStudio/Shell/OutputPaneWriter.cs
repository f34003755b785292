/*
 * A TextWriter that sends its text into one dedicated pane of the shell's Output window, so any
 * code that writes to a TextWriter can report there. The pane is found or created on first use by
 * the Pane property. Pane gets the output window service through the shared SpyServiceProvider,
 * and both are cached after that. Write, Clear and ShowPane all go through Pane. ShowPane brings
 * the Output window forward and then selects this pane inside it.
 */
namespace FirstFloor.XamlSpy.VisualStudio.Shell
{
    using EnvDTE;
    using Microsoft.VisualStudio.Shell.Interop;
    using System;
    using System.IO;
    using System.Text;

    public class OutputPaneWriter : TextWriter
    {
        private static readonly Guid PaneGuid = new Guid("9728523b-3bd8-4fe8-92f3-e13b78cb08e7");
        private SpyServiceProvider provider;
        private IVsOutputWindow window;
        private IVsOutputWindowPane outputPane;
        public OutputPaneWriter(SpyServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            this.provider = serviceProvider;
        }
        public void Clear()
        {
            this.Pane.Clear();
        }
        /// <summary>
        /// Overriding the string overload sends each whole string in one call; without it,
        /// TextWriter would break strings into single characters and call Write(char) for each one.
        /// </summary>
        public override void Write(string message)
        {
            this.Pane.OutputString(message);
        }
        public override void Write(char ch)
        {
            this.Pane.OutputString(ch.ToString());
        }

        public void ShowPane()
        {
            DTE dte = this.provider.GetDTE();
            if (dte != null)
            {
                dte.ExecuteCommand("View.Output", string.Empty);
            }
            this.Pane.Activate();
        }
        public override Encoding Encoding
        {
            get
            {
                return Encoding.Unicode;
            }
        }
        private IVsOutputWindow OutputWindow
        {
            get
            {
                if (this.window == null)
                {
                    this.provider.GetDTE();
                    this.window = (IVsOutputWindow) this.provider.GetService(typeof(SVsOutputWindow));
                }
                return this.window;
            }
        }
        private IVsOutputWindowPane Pane
        {
            get
            {
                if (this.outputPane == null)
                {
                    IVsOutputWindowPane pane;
                    // The static readonly GUID is copied into a local because a readonly field
                    // cannot be passed by ref.
                    Guid paneGuid = PaneGuid;
                    this.OutputWindow.GetPane(ref paneGuid, out pane);
                    if (pane == null)
                    {
                        // The first 1 makes the new pane visible and the second clears it when the
                        // solution closes. The pane is fetched again afterwards because CreatePane
                        // does not return it.
                        this.OutputWindow.CreatePane(ref paneGuid, "XAML Spy Power Tools", 1, 1);
                        this.OutputWindow.GetPane(ref paneGuid, out pane);
                    }
                    this.outputPane = pane;
                }
                return this.outputPane;
            }
        }
    }
}
