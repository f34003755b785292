namespace FirstFloor.XamlSpy.VisualStudio.Windows
{
  using System.Windows.Controls;
  
  
  /// <summary>
  /// Interaction logic for XamlSpyPropertiesContainer.xaml
  /// </summary>
  public partial class XamlSpyPropertiesContainer : UserControl {
    
    public XamlSpyPropertiesContainer() {
      // InitializeComponent must run first; it creates the XamlProperties element from the XAML,
      // which Properties returns.
      this.InitializeComponent();
    }

    /// <summary>
    /// Gets the <see cref="XamlSpyProperties"/> hosted by this container.
    /// </summary>
    public XamlSpyProperties Properties
    {
      get
      {
        // Always the same instance declared in the XAML, never a new one.
        return this.XamlProperties;
      }
    }
  }
}
