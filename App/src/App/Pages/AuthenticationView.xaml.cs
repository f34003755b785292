/*
 * Credentials form shown in the authentication dialog: the host sets ServerName before showing it,
 * then reads UserName and Password back after the dialog closes. All three are dependency
 * properties so the XAML can bind to them two-way.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Pages
{
    /// <summary>Represents the webbrowser authentication view.</summary>
    public partial class CredentialsControl : UserControl
    {
        /// <summary>The UserName dependency property.</summary>
        public static readonly DependencyProperty UserNameProperty = DependencyProperty.Register("UserName", typeof(string), typeof(CredentialsControl));

        /// <summary>The Password dependency property.</summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(string), typeof(CredentialsControl));

        /// <summary>The ServerName dependency property.</summary>
        public static readonly DependencyProperty ServerNameProperty = DependencyProperty.Register("ServerName", typeof(string), typeof(CredentialsControl));

        /// <summary>Initializes a new instance of the class.</summary>
        public CredentialsControl()
        {
            // Loads the XAML layout that binds to the three properties through the dependency
            // property store.
            InitializeComponent();
        }

        /// <summary>Gets or sets the username.</summary>
        public string UserName
        {
            // Returns null until set, because the property is registered without a default value;
            // Password and ServerName behave the same.
            get { return (string)this.GetValue(UserNameProperty); }
            set { this.SetValue(UserNameProperty, value); }
        }

        /// <summary>Gets or sets the password.</summary>
        public string Password
        {
            get { return (string)this.GetValue(PasswordProperty); }
            set { this.SetValue(PasswordProperty, value); }
        }

        /// <summary>A password box can't be bound, so its text is copied into Password as it changes.</summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            this.Password = ((PasswordBox)sender).Password;
        }

        /// <summary>Gets or sets the server name.</summary>
        public string ServerName
        {
            get { return (string)this.GetValue(ServerNameProperty); }
            set { this.SetValue(ServerNameProperty, value); }
        }
    }
}
