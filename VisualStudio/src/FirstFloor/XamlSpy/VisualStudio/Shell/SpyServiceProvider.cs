/*
 * A service provider shared by the extension's own classes. It creates and owns a single
 * OutputPaneWriter and passes every other request to the package. DTE and the menu command service
 * are looked up once and kept, and Dispose releases the writer.
 */
namespace FirstFloor.XamlSpy.VisualStudio.Shell
{
    using EnvDTE;
    using Microsoft.VisualStudio.Shell;
    using System;
    using System.ComponentModel.Design;

    public class SpyServiceProvider : IDisposable, IServiceProvider
    {
        private OutputPaneWriter myOutputWriter;
        private DTE myDte;
        private OleMenuCommandService menuService;
        private Package myPackage;

        internal SpyServiceProvider(Package package)
        {
            this.Initialize(package);
        }

        public void Dispose()
        {
            if (this.myOutputWriter != null)
            {
                this.myOutputWriter.Dispose();
                this.myOutputWriter = null;
            }
        }

        public DTE GetDTE()
        {
            // A null result is not cached, so a missing DTE is looked up again on the next call.
            if (this.myDte == null)
            {
                this.myDte = this.GetService<DTE>();
            }
            return this.myDte;
        }

        public object GetService(Type serviceType)
        {
            // The writer is made lazily and given this provider, which it uses later to reach the
            // output window service. After Dispose, a new request builds a fresh writer.
            if (serviceType == typeof(OutputPaneWriter))
            {
                if (this.myOutputWriter == null)
                {
                    this.myOutputWriter = new OutputPaneWriter(this);
                }
                return this.myOutputWriter;
            }
            return ((IServiceProvider) this.Package).GetService(serviceType);
        }

        public T GetService<T>()
        {
            // The cast throws if the service found is not a T, while a null result comes back as
            // null for reference types.
            return (T) this.GetService(typeof(T));
        }

        public OleMenuCommandService GetMenuCommandService()
        {
            if (this.menuService == null)
            {
                // The as cast yields null when the service is missing or of another type, and that
                // null is retried on later calls.
                this.menuService = this.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            }
            return this.menuService;
        }

        private void Initialize(Package package)
        {
            this.myPackage = package;
        }

        public Package Package
        {
            get
            {
                return this.myPackage;
            }
        }
    }
}
