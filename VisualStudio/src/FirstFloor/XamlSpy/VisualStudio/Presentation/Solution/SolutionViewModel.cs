namespace FirstFloor.XamlSpy.VisualStudio.Presentation.Solution
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using FirstFloor.ModernUI.Presentation;
    using FirstFloor.XamlSpy.ApplicationServices;
    using FirstFloor.XamlSpy.Configuration;
    using FirstFloor.XamlSpy.Presentation;
    using FirstFloor.XamlSpy.VisualStudio.Shell;

    /// <summary>
    /// Represents the XamlSpy solution view-model.
    /// </summary>
    [Export]
    public class SolutionViewModel
        : HierarchicalViewModel
    {
        /// <summary>
        /// The has projects property.
        /// </summary>
        private bool hasProjects;

        /// <summary>
        /// The spy service-provider.
        /// </summary>
        private SpyServiceProvider serviceProvider;

        /// <summary>
        /// The dialog service.
        /// </summary>
        private IDialogService dialogService;

        /// <summary>
        /// The config.
        /// </summary>
        private Config config;

        private ICommand applyCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="SolutionViewModel" /> class.
        /// </summary>
        public SolutionViewModel()
        {
            // The command is created once, in the constructor. It is enabled only while
            // HasProjects is true, and that value is set by Refresh.
            this.ApplyCommand = new RelayCommand(o => this.Apply(), o => this.CanApply());
        }

        /// <summary>
        /// Gets the service-provider.
        /// </summary>
        /// <value>
        /// The service-provider.
        /// </value>
        [Import]
        public SpyServiceProvider ServiceProvider
        {
            get
            {
                return this.serviceProvider;
            }

            private set
            {
                this.serviceProvider = value;
            }
        }

        /// <summary>
        /// Gets or sets the dialog service.
        /// </summary>
        /// <value>
        /// The dialog service.
        /// </value>
        [Import]
        private IDialogService DialogService
        {
            get
            {
                return this.dialogService;
            }

            set
            {
                this.dialogService = value;
            }
        }

        /// <summary>
        /// Gets the config.
        /// </summary>
        /// <value>
        /// The config.
        /// </value>
        [Import]
        private Config Config
        {
            get
            {
                return this.config;
            }

            set
            {
                this.config = value;
            }
        }

        /// <summary>
        /// Gets apply command.
        /// </summary>
        /// <value>
        /// The apply command.
        /// </value>
        public ICommand ApplyCommand
        {
            get
            {
                return this.applyCommand;
            }

            private set
            {
                this.applyCommand = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the solution has projects.
        /// </summary>
        /// <value>
        /// <c>true</c> if solution has projects; otherwise, <c>false</c>.
        /// </value>
        public bool HasProjects
        {
            get
            {
                return this.hasProjects;
            }

            private set
            {
                // PropertyChanged is raised only when the value actually changes.
                if (this.hasProjects != value)
                {
                    this.hasProjects = value;
                    this.OnPropertyChanged("HasProjects");
                }
            }
        }

        /// <summary>
        /// Determines whether the solution command can be executed.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the command can be executed; otherwise, <c>false</c>.
        /// </returns>
        public bool CanApply()
        {
            return this.hasProjects;
        }

        public void Apply()
        {
            // Apply does nothing until Refresh has added a SolutionNode. When no solution is open,
            // the root holds only a TextNode.
            var node = this.RootNodes.OfType<SolutionNode>().FirstOrDefault();
            if (node != null)
            {
                var output = this.ServiceProvider.GetService<OutputPaneWriter>();
                // The output pane is shown before the loop, so per-project messages are visible
                // while they are written.
                output.ShowPane();

                bool error = false;
                // The build configuration is read once, so every project in this run is applied
                // with the same value.
                string buildConfiguration = this.Config.General.BuildConfiguration;

                // Each project is applied independently. One project failing is logged and does
                // not stop the others.
                foreach (var project in node.Descendants().OfType<ProjectNode>())
                {
                    try
                    {
                        project.ApplyXamlSpyState(buildConfiguration, output);
                    }
                    catch (Exception ex)
                    {
                        error = true;
                        output.WriteLine("Failed to apply '{0}': {1}", project.DisplayName, ex.Message);
                    }
                }

                // A single summary dialog is shown after all projects have been processed, rather
                // than one dialog per failure.
                if (error)
                {
                    this.DialogService.ShowMessage("The operation completed with errors.", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public void Refresh()
        {
            // The tree and the flag are reset first, so a failed or absent solution never leaves
            // stale nodes behind.
            this.RootNodes.Clear();
            this.HasProjects = false;

            var dte = this.ServiceProvider.GetDTE();
            // A solution that has not been saved has an empty FullName and is treated the same as
            // no solution.
            if (dte.Solution != null && !string.IsNullOrEmpty(dte.Solution.FullName))
            {
                var node = new SolutionNode(this, dte.Solution);
                this.RootNodes.Add(node);
                // Only real projects count, found at any depth. A solution that holds only
                // solution folders keeps Apply disabled.
                this.HasProjects = node.Descendants().OfType<ProjectNode>().Any();
            }
            else
            {
                this.RootNodes.Add(new TextNode("No solution open"));
            }
        }
    }
}
