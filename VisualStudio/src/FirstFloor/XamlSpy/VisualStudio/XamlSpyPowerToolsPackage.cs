using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.InteropServices;
using FirstFloor.XamlSpy.ComponentModel;
using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.Presentation;
using FirstFloor.XamlSpy.VisualStudio.Shell;
using FirstFloor.XamlSpy.VisualStudio.Shell.Options;
using Microsoft.VisualStudio.Shell;
using NLog;
using NLog.Config;

namespace FirstFloor.XamlSpy.VisualStudio {
  /// <summary>
  /// This is the class that implements the package exposed by this assembly.
  /// </summary>
  [PackageRegistration(UseManagedResourcesOnly = true)]
  [ProvideToolWindow(typeof(ExplorerToolWindow), Style = VsDockStyle.Tabbed, Window = "3ae79031-e1bc-11d0-8f78-00a0c9110057")]
  [ProvideToolWindow(typeof(PropertiesToolWindow), Style = VsDockStyle.Tabbed, Window = "EEFA5220-E298-11D0-8F78-00A0C9110057")]
  [InstalledProductRegistration("#110", "#112", "2.10.0", IconResourceID = 400)]
  [ProvideBindingPath]
  [ProvideOptionPage(typeof(GeneralOptionsPage), "XAML Spy", "General", 1000, 1001, false)]
  [ProvideMenuResource("Menus.ctmenu", 1)]
  [Guid("7717b2c9-c11f-4a51-b30e-85b55dccda54")]
  public sealed class XamlSpyPowerToolsPackage : Package, IDisposable {
    /// <summary>
    /// Null until Initialize composes it, and stays null when the package is zombied, so callers
    /// and Dispose must allow for null.
    /// </summary>
    private CompositionContainer m_container;

    /// <summary>
    /// Default constructor of the package.
    /// Inside this method you can place any initialization code that does not require 
    /// any Visual Studio service because at this point the package object is created but 
    /// not sited yet inside Visual Studio environment. The place to do all the other 
    /// initialization is the Initialize method.
    /// </summary>
    public XamlSpyPowerToolsPackage() {
      ((IServiceContainer)this).AddService(typeof (IPropertyValueUIService), CreatePropertyValueUIService, true);
    }

    /// <summary>
    /// Returns null before Initialize has run or when it returned early.
    /// </summary>
    internal CompositionContainer GetCompositionContainer() {
      return m_container;
    }

    /// <summary>
    /// Options come from the registered General options page, so the exported Config reflects that
    /// page's stored settings.
    /// </summary>
    private Config GetConfig() {
      var generalOptionsPage = (GeneralOptionsPage)GetDialogPage(typeof(GeneralOptionsPage));
      return generalOptionsPage.GetConfig();
    }

    /// <summary>
    /// Service callback registered with promotion in the constructor; it returns null for any type
    /// other than IPropertyValueUIService.
    /// </summary>
    object CreatePropertyValueUIService(IServiceContainer container, Type serviceType) {
      return serviceType == typeof(IPropertyValueUIService)
        ? new PropertyValueUIService()
        : null;
    }

    /////////////////////////////////////////////////////////////////////////////
    // Overriden Package Implementation
    /// <summary>
    /// Initialization of the package; this method is called right after the package is sited, so this is the place
    /// where you can put all the initialization code that rely on services provided by VisualStudio.
    /// </summary>
    protected override void Initialize() {
      base.Initialize();
      // A zombied package must not touch services or set up logging and composition.
      if (Zombied) {
        return;
      }

      // Logging is configured before composition so exported parts can log while they are created.
      LogManager.Configuration = (LoggingConfiguration)NLogConfig.LoadNlogConfiguration(StringDecoder.GetString(1355824722));

      var batch = new CompositionBatch();

      var asm = new AssemblyCatalog(GetType().Assembly);
      var asmXaml = new AssemblyCatalog(typeof(Xmlns).Assembly);
      var asmXamlTreeView = new AssemblyCatalog(typeof(Node).Assembly);
      // Parts are discovered from this assembly and the two assemblies that hold Xmlns and Node.
      var aggregateCatalog = new AggregateCatalog(asm, asmXaml, asmXamlTreeView);
      m_container = new CompositionContainer(aggregateCatalog);
      var config = GetConfig();
      batch.AddExportedValue(config);
      batch.AddExportedValue(XamlSpyVpPackage.CreateServiceManager(config));
      batch.AddExportedValue(new SpyServiceProvider(this));
      // The container exports itself, so parts can import it to resolve further exports.
      batch.AddExportedValue(m_container);
      m_container.Compose(batch);
      // Without a menu command service no commands are registered, but composition still stands.
      var menuCommandService = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
      if (null != menuCommandService) {
        var menuCommands = m_container.GetExportedValues<ShellCommand>();
        // Only commands that do not add themselves are registered here, so no command is added
        // twice.
        foreach (var menuCommand in menuCommands.Where(s => !s.AutoAddCommand)) {
          menuCommandService.AddCommand(menuCommand.GetMenuCommand());
        }
      }
    }

    public void Dispose() {
      // Nothing was composed, so there is nothing to release.
      if (m_container == null) {
        return;
      }

      // The provider is disposed before the container that owns it.
      m_container.GetExportedValue<SpyServiceProvider>().Dispose();
      m_container.Dispose();
    }
  }
}
