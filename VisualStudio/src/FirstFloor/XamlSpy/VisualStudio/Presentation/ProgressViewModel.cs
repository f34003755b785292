/*
 * Combines reports from any number of task monitors into one progress-bar state and one busy
 * notification. CreateProgressMonitor registers a monitor, and each report from a monitor sets
 * IsInProgress. A report also switches between a determinate value and indeterminate mode, then
 * posts the message under notification id 11. Disposing a monitor removes it and resets the busy
 * state. The cancel-all command signals every registered monitor's token. All monitors share the
 * same flags and notification id, so the most recent report or removal decides what is displayed.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.Presentation;
using FirstFloor.XamlSpy.Presentation.Mui;
using FirstFloor.XamlSpy.VisualStudio.Shell;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    [Export]
    public class ProgressViewModel : NotifyPropertyChanged
    {
        private bool isIndeterminate;
        private double progressValue;
        private bool isInProgress;
        /// <summary>
        /// Monitors stay in this list from creation until their own Dispose removes them. The
        /// cancel-all command walks this list.
        /// </summary>
        private readonly List<ProgressTaskMonitor> taskMonitors = new List<ProgressTaskMonitor>();

        public ProgressViewModel()
        {
            // The object-parameter overload is passed because RelayCommand invokes its action with
            // the command parameter. That overload ignores the parameter.
            this.CancelAllOperationsCommands = new RelayCommand(this.CancelAllOperations);
        }

        #region Properties

        [Import]
        internal SpyServiceProvider ServiceProvider { get; private set; }

        [Import]
        private NotificationViewModel Notifications { get; set; }

        [Command("cmd://cancelalloperations")]
        public ICommand CancelAllOperationsCommands { get; private set; }

        /// Gets or sets a value indicating whether this <see cref="ProgressViewModel"/> is indeterminate.
        /// <value><c>true</c> if is indeterminate; otherwise, <c>false</c>.</value>
        public bool IsIndeterminate
        {
            get { return this.isIndeterminate; }
            set
            {
                // The change notification is raised only when the value actually changes, which
                // avoids redundant bindings updates. The other two setters work the same way.
                if (this.isIndeterminate != value)
                {
                    this.isIndeterminate = value;
                    OnPropertyChanged("IsIndeterminate");
                }
            }
        }

        /// Gets or sets the progress value.
        /// <value>The progress value.</value>
        public double ProgressValue
        {
            get { return this.progressValue; }
            set
            {
                if (this.progressValue != value)
                {
                    this.progressValue = value;
                    OnPropertyChanged("ProgressValue");
                }
            }
        }

        /// Gets or sets a value indicating whether this instance is in progress.
        /// <value><c>true</c> if this instance is in progress; otherwise, <c>false</c>.</value>
        public bool IsInProgress
        {
            get { return this.isInProgress; }
            set
            {
                if (this.isInProgress != value)
                {
                    this.isInProgress = value;
                    OnPropertyChanged("IsInProgress");
                }
            }
        }

        #endregion

        /// Creates the progress monitor.
        /// <param name="displayName">Name of the display.</param>
        public ITaskMonitor CreateProgressMonitor(string displayName)
        {
            var monitor = new ProgressTaskMonitor(this, displayName);
            this.taskMonitors.Add(monitor);
            return monitor;
        }

        internal void ReportProgressInternal(double? progress, string displayName, string message, params object[] args)
        {
            // For example, a progress of 0.4 clears IsIndeterminate and sets ProgressValue to 0.4.
            // A null progress switches to indeterminate mode and leaves ProgressValue at its last
            // value.
            this.IsInProgress = true;
            if (progress != null)
            {
                this.IsIndeterminate = false;
                this.ProgressValue = progress.Value;
            }
            else
            {
                this.IsIndeterminate = true;
            }
            // Each report replaces the notification under the shared id with the new message and
            // args.
            this.Notifications.AddNotification(11, NotificationStatus.Busy, message, args);
        }

        internal void RemoveMonitor(ProgressTaskMonitor monitor)
        {
            // Removing any one monitor resets the busy flag and clears the shared notification,
            // however many monitors remain in the list.
            this.IsInProgress = false;
            this.taskMonitors.Remove(monitor);
            this.Notifications.ClearNotification(11);
        }

        private void CancelAllOperations()
        {
            // Cancelling only signals the tokens. The monitors stay registered until the code that
            // owns them disposes them.
            foreach (ProgressTaskMonitor taskMonitor in this.taskMonitors)
            {
                taskMonitor.GetCancellationSource().Cancel();
            }
            this.Notifications.ClearNotification(11);
        }

        /// <summary>
        /// This overload adapts to RelayCommand's one-argument signature; the command parameter is
        /// ignored.
        /// </summary>
        private void CancelAllOperations(object obj)
        {
            CancelAllOperations();
        }
    }
}
