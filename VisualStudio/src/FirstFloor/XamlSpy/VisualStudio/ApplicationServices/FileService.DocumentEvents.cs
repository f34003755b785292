using EnvDTE;

namespace FirstFloor.XamlSpy.VisualStudio.ApplicationServices
{
    public partial class FileService
    {
        /// <summary>
        /// Subscribes once: each save of a document uploads its pending copy, and closing it
        /// forgets the copy. The events object is kept so its COM handlers stay alive.
        /// </summary>
        private void AttachDocumentEvents(DTE dte)
        {
            if (this.documentEvents != null)
            {
                return;
            }
            this.events = dte.Events;
            this.documentEvents = this.events.get_DocumentEvents(null);
            this.documentEvents.DocumentSaved += this.WriteToLocalDocumentAsync;
            this.documentEvents.DocumentClosing += this.RemovePendingUpdate;
        }
    }
}
