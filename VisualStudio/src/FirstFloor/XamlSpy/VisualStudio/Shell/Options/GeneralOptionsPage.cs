namespace FirstFloor.XamlSpy.VisualStudio.Shell.Options
{
	using Configuration;
	using Microsoft.VisualStudio.Shell;
	using Microsoft.VisualStudio.Shell.Interop;
	using Networking;
	using Reflection;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing.Design;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Forms.Design;
	using Text;

	/// <summary>
	/// Represents the options page used to set the default options values.
	/// </summary>
	[DefaultProperty("BuildConfiguration")]
	[System.Runtime.InteropServices.Guid("f6afe9d3-edcb-4f9d-b32a-14ed4db15a9c")]
	public partial class GeneralOptionsPage : DialogPage
	{
		private string decompiler_dotpeek;
		private string decompiler_ilspy;
		private string decompiler_justdecompile;
		private string decompiler_reflector;

		private Config config;
		private int port;
		private LicenseSettings license;
		private bool isLicenseSettingsChanged;
		private string buildConfiguration;
		private bool isBuildSettingsChanged;
		private HostAddress serviceAddress;
		private HostAddress servicePreferredPublicAddress;
		private string servicePassword;
		private YesNo enablePolicyServer;
		private YesNo enableRemoteDebugging;
		private YesNo checkForUpdates;
		private YesNo isCeipEnabled;
		private YesNo autoGotoSource;
		private YesNo autoCollapseAll;
		private YesNo autoSelectTemplatedParent;
		private YesNo showNoAppsMessage;
		private YesNo animate;
		private YesNo fill;
		private System.Drawing.Color color;
		private SelectionBorderThickness borderThickness;
		private YesNo tooltip;
		private YesNo generateXamlSourceCodeLineInfo;
		private YesNo renderCuesInPopup;

		/// <summary>
		/// Initializes an instance of the <see cref="GeneralOptionsPage"/> class.
		/// </summary>
		public GeneralOptionsPage()
		{
		}

		#region Properties

		/// <summary>
		/// Gets or sets the service address.
		/// </summary>
		[DisplayName("Address")]
		[Category("XAML Spy Service")]
		[Description("The address the XAML Spy Service is listening on (requires a XAML Spy Service restart).")]
		[DefaultValue("Any")]
		[TypeConverter(typeof(HostAddressConverter))]
		[PropertyPageTypeConverter(typeof(HostAddressConverter))]
		public HostAddress ServiceAddress { get { return serviceAddress; } set { serviceAddress = value; } }

		/// <summary>
		/// Gets or sets the service preferred public address.
		/// </summary>
		[DisplayName("Preferred public address")]
		[Category("XAML Spy Service")]
		[Description("Specifies the preferred public service address.")]
		[TypeConverter(typeof(PublicHostAddressConverter))]
		[PropertyPageTypeConverter(typeof(HostAddressConverter))]
		public HostAddress ServicePreferredPublicAddress { get { return servicePreferredPublicAddress; } set { servicePreferredPublicAddress = value; } }

		/// <summary>
		/// Gets or sets the service port.
		/// </summary>
		[DisplayName("Port")]
		[Category("XAML Spy Service")]
		[Description("Specifies the TCP port the service is listening on (requires a XAML Spy Service restart).")]
		[DefaultValue(ServiceSection.DefaultPort)]
		public int ServicePort
		{ 
			get
			{ 
				return port; 
			}

			set
			{
				// A port rejected by the networking utility throws, so the property grid shows the
				// error and keeps the old value.
				if (!NetworkingUtility.IsValidPort(value))
				{
					throw new ArgumentException(Resources.ErrorInvalidPortRangeException);
				}

				port = value; 
			}
		}

		/// <summary>
		/// Gets or sets the service password.
		/// </summary>
		[DisplayName("Password")]
		[Category("XAML Spy Service")]
		[Description("Specifies the password required to connect to the service.")]
		[PasswordPropertyText(true)]
		public string ServicePassword { get { return servicePassword; } set { servicePassword = value; } }

		/// <summary>
		/// Gets or sets the enable policy server.
		/// </summary>
		[DisplayName("Enable policy server")]
		[Category("XAML Spy Service")]
		[Description("Enables the policy server required for sandboxed Silverlight apps (requires a XAML Spy Service restart).")]
		[DefaultValue(YesNo.Yes)]
		public YesNo EnablePolicyServer { get { return enablePolicyServer; } set { enablePolicyServer = value; } }

		/// <summary>
		/// Gets or sets the enable remote debugging.
		/// </summary>
		[DisplayName("Enable remote debugging")]
		[Category("XAML Spy Service")]
		[Description("Allow apps running on remote devices to connect (requires a XAML Spy Service restart).")]
		[DefaultValue(YesNo.No)]
		public YesNo EnableRemoteDebugging { get { return enableRemoteDebugging; } set { enableRemoteDebugging = value; } }

		/// <summary>
		/// Gets or sets the path to the dotPeek decompiler executable.
		/// </summary>
		[DisplayName("dotPeek path")]
		[Category("Decompilers")]
		[Description("The location of the JetBrains dotPeek decompiler executable (dotPeek.exe).")]
		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		public string DotPeekPath
		{
			get 
			{
				return this.decompiler_dotpeek; 
			} 
			
			set 
			{
				// Validation only runs on a real change, so reassigning an existing path that has
				// since become invalid does not throw.
				if (this.decompiler_dotpeek != value)
				{
					this.decompiler_dotpeek = this.ValidateDecompilerPath(new DotPeek(), value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the path to the ILSpy decompiler executable.
		/// </summary>
		[DisplayName("ILSpy path")]
		[Category("Decompilers")]
		[Description("The location of the ILSpy decompiler executable (ILSpy.exe).")]
		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		public string ILSpyPath
		{
			get
			{
				return this.decompiler_ilspy;
			}
			
			set
			{
				if (this.decompiler_ilspy != value)
				{
					this.decompiler_ilspy = this.ValidateDecompilerPath(new ILSpy(), value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the path to the JustDecompile decompiler executable.
		/// </summary>
		[DisplayName("JustDecompile path")]
		[Category("Decompilers")]
		[Description("The location of Telerik's JustDecompile decompiler executable (JustDecompile.exe).")]
		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		public string JustDecompilePath
		{
			get
			{
				return this.decompiler_justdecompile;
			}
			
			set
			{
				if (this.decompiler_justdecompile != value)
				{
					this.decompiler_justdecompile = this.ValidateDecompilerPath(new JustDecompile(), value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the path to the Reflector decompiler executable.
		/// </summary>
		[DisplayName("Reflector path")]
		[Category("Decompilers")]
		[Description("The location of Red Gate's Reflector decompiler executable (Reflector.exe).")]
		[Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
		public string ReflectorPath
		{
			get
			{
				return this.decompiler_reflector;
			}
			
			set
			{
				if (this.decompiler_reflector != value)
				{
					this.decompiler_reflector = this.ValidateDecompilerPath(new Reflector(), value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the check for updates property.
		/// </summary>
		[DisplayName("Check for updates")]
		[Category("Common")]
		[Description("Determines whether to check for software updates on start")]
		[DefaultValue(YesNo.Yes)]
		public YesNo CheckForUpdates { get { return checkForUpdates; } set { checkForUpdates = value; } }

		/// <summary>
		/// Gets or sets the CEIP enabled property.
		/// </summary>
		[DisplayName("Join CEIP")]
		[Category("Common")]
		[Description("Participate in the Customer Experience Improvement Program (CEIP). CEIP collects information about how XAML Spy is used. Mandatory for Express and Evaluation editions.")]
		[DefaultValue(YesNo.Yes)]
		[Browsable(false)]
		public YesNo IsCeipEnabled { get { return isCeipEnabled; } set { isCeipEnabled = value; } }

		/// <summary>
		/// Gets or sets the license settings.
		/// </summary>
		[PropertyPageTypeConverter(typeof(ExpandableObjectConverter))]
		[DisplayName("License")]
		[Category("Common")]
		[Description("Your XAML Spy license key. The license.xml file is delivered as email attachment once your purchase is approved.")]
		[Editor(typeof(LicenseSettingsEditor), typeof(UITypeEditor))]
		public LicenseSettings License
		{
			get
			{
				return license;
			}

			set
			{
				// Reference comparison: any newly imported license counts as a change, even if its
				// content matches the current one.
				if (license != value)
				{
					license = value;
					isLicenseSettingsChanged = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the auto goto source.
		/// </summary>
		[DisplayName("Auto go to source")]
		[Category("XAML Spy Explorer")]
		[Description("Automatically open and navigate to the XAML source when an element is selected using Ctrl+Shift mouse hover in the XAML app (requires the element to have source info).")]
		[DefaultValue(YesNo.Yes)]
		public YesNo AutoGotoSource { get { return autoGotoSource; } set { autoGotoSource = value; } }

		/// <summary>
		/// Gets or sets the auto collapse.
		/// </summary>
		[DisplayName("Auto collapse all")]
		[Category("XAML Spy Explorer")]
		[Description("Automatically collapses all other elements when an element is selected using Ctrl+Shift mouse hover in the XAML app.")]
		[DefaultValue(YesNo.Yes)]
		public YesNo AutoCollapseAll { get { return autoCollapseAll; } set { autoCollapseAll = value; } }

		/// <summary>
		/// Gets or sets the auto select TemplatedParent.
		/// </summary>
		[DisplayName("Auto select TemplatedParent")]
		[Category("XAML Spy Explorer")]
		[Description("Automatically selects the TemplatedParent visual during element selection using Ctrl+Shift mouse hover in the XAML app.\r\n\r\nA TemplatedParent is the visual that the template is applied to. When a visual does not have a TemplatedVisual, the visual itself is selected.")]
		[DefaultValue(YesNo.No)]
		public YesNo AutoSelectTemplatedParent { get { return autoSelectTemplatedParent; } set { autoSelectTemplatedParent = value; } }

		/// <summary>
		/// Gets or sets the show no-app message property.
		/// </summary>
		[DisplayName("Show no-apps message")]
		[Category("XAML Spy Explorer")]
		[Description("Whether or not to display a notification message when no apps are found.")]
		[DefaultValue(YesNo.Yes)]
		public YesNo ShowNoAppsMessage { get { return showNoAppsMessage; } set { showNoAppsMessage = value; } }

		/// <summary>
		/// Gets or sets the highlight animate.
		/// </summary>
		[DisplayName("Animate")]
		[Category("Highlight")]
		[Description("Determines whether to animate the highlight shape.")]
		[DefaultValue(YesNo.No)]
		public YesNo HighlightAnimate { get { return animate; } set { animate = value; } }

		/// <summary>
		/// Gets or sets the highlight fill property.
		/// </summary>
		[DisplayName("Fill")]
		[Category("Highlight")]
		[Description("Determines whether to fill the highlight shape with a semi-transparent color.")]
		[DefaultValue(YesNo.No)]
		public YesNo HighlightFill { get { return fill; } set { fill = value; } }

		/// <summary>
		/// Gets or sets the highlight color.
		/// </summary>
		[DisplayName("Color")]
		[Category("Highlight")]
		[Description("The color used to render the highlight shape in the XAML app.")]
		[DefaultValue(typeof(System.Drawing.Color), "Red")]
		public System.Drawing.Color HighlightColor { get { return color; } set { color = value; } }

		/// <summary>
		/// Gets or sets the highlight border thickness value.
		/// </summary>
		[DisplayName("Border thickness")]
		[Category("Highlight")]
		[Description("Specifies the thickness of the highlight border.")]
		[DefaultValue(SelectionBorderThickness.Thin)]
		public SelectionBorderThickness HighlightBorderThickness { get { return borderThickness; } set { borderThickness = value; } }

		/// <summary>
		/// Gets or sets the highlight tooltip property.
		/// </summary>
		[DisplayName("Show tooltip")]
		[Category("Highlight")]
		[Description("Determines whether to show a tooltip with additional info about the highlighted visual.")]
		[DefaultValue(YesNo.Yes)]
		public YesNo HighlightTooltip { get { return tooltip; } set { tooltip = value; } }

		/// <summary>
		/// Gets the or sets build configuration where XAML Spy builds are enabled.
		/// </summary>
		[DisplayName("Build configuration")]
		[Category("Advanced")]
		[Description("The build configuration(s) where XAML Spy is included in the build process. Use semicolon (;) to specify multiple values.\r\n\r\nNOTE: changing this value does not update current projects having XAML Spy enabled. You'll need to re-enable XAML Spy to apply the new value.")]
		[DefaultValue("DEBUG")]
		public string BuildConfiguration
		{
			get
			{
				return buildConfiguration;
			}

			set
			{
				// Normalized before comparing, so "DEBUG; Release" and "DEBUG;Release" count as
				// the same value and do not set the changed flag.
				var validatedValue = GeneralOptionsPage.ValidateBuildConfiguration(value);

				if (buildConfiguration != validatedValue)
				{
					buildConfiguration = validatedValue;
					isBuildSettingsChanged = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the generate XAML source line info property.
		/// </summary>
		[DisplayName("Generate XAML source line info")]
		[Category("Advanced")]
		[Description("Determines whether to generate source code line info when decorating XAML files.")]
		[DefaultValue(YesNo.Yes)]
		public YesNo GenerateXamlSourceCodeLineInfo { get { return generateXamlSourceCodeLineInfo; } set { generateXamlSourceCodeLineInfo = value; } }

		/// <summary>
		/// Gets or sets the render visual cues in popup property.
		/// </summary>
		[DisplayName("Render visual cues in popup")]
		[Category("Advanced")]
		[Description("Determines whether to render visual cues in a popup visual. This setting applies to WPF apps only.")]
		[DefaultValue(YesNo.Yes)]
		public YesNo RenderCuesInPopup { get { return renderCuesInPopup; } set { renderCuesInPopup = value; } }

		#endregion

		#region Methods

		/// <summary>
		/// Gets the config.
		/// </summary>
		public Config GetConfig()
		{
			if (config == null)
			{
				config = Config.Load();
				// The handler is attached once, when the config is first loaded, so a later save
				// refreshes this page's fields instead of leaving them stale.
				config.Saved += ConfigSavedHandler;
			}

			return config;
		}

		private string ValidateDecompilerPath(IDecompiler decompiler, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}

			if (!decompiler.IsValidExePath(path))
			{
				throw new ArgumentException(Resources.ErrorDecompilerPathInvalidException);
			}

			return path;
		}
		
		void ConfigSavedHandler(object sender, EventArgs e)
		{
			// Reset first, then repopulate, so every property reflects the freshly saved config
			// and not leftovers from the page's previous state.
			this.ResetSettings();
			this.SetDefaultValuesFromConfig();
		}

		#endregion

		// DialogPage members

		private void SetDefaultValuesFromConfig()
		{
			Config config = GetConfig();
			decompiler_dotpeek = config.Decompiler.DotPeekPath;
			decompiler_ilspy = config.Decompiler.ILSpyPath;
			decompiler_justdecompile = config.Decompiler.JustDecompilePath;
			decompiler_reflector = config.Decompiler.ReflectorPath;

			ServiceAddress = HostAddress.FromAddress(config.Service.Address);
			// An out-of-range stored port is skipped, since the setter would throw; the page then
			// keeps its previous port value, or 0 on a first load.
			if (NetworkingUtility.IsValidPort(config.Service.Port))
			{
				ServicePort = config.Service.Port;
			}
			ServicePassword = config.Service.Password;
			ServicePreferredPublicAddress = HostAddress.FromAddress(config.Service.PreferredNonLocalAddress);
			EnablePolicyServer = (config.Service.EnablePolicyServer ? YesNo.Yes : YesNo.No);
			EnableRemoteDebugging = (config.Service.AllowRemoteConnections ? YesNo.Yes : YesNo.No);

			AutoCollapseAll = (config.Explorer.AutoCollapseAll ? YesNo.Yes : YesNo.No);
			AutoGotoSource = (config.Explorer.AutoGotoSource ? YesNo.Yes : YesNo.No);
			AutoSelectTemplatedParent = (config.Explorer.AutoSelectTemplatedParent ? YesNo.Yes : YesNo.No);
			ShowNoAppsMessage = (config.Explorer.ShowNoAppsMessage ? YesNo.Yes : YesNo.No);

			CheckForUpdates = (config.General.CheckForUpdates ? YesNo.Yes : YesNo.No);
			// Assigned to the field, not the property, so loading does not run validation or set
			// the build-settings changed flag.
			buildConfiguration = config.General.BuildConfiguration;
			GenerateXamlSourceCodeLineInfo = (config.General.GenerateXamlSourceCodeLineInfo ? YesNo.Yes : YesNo.No);
			RenderCuesInPopup = (config.General.RenderCuesInPopup ? YesNo.Yes : YesNo.No);

			HighlightAnimate = (config.Highlight.Animate ? YesNo.Yes : YesNo.No);
			HighlightBorderThickness = config.Highlight.BorderThickness;
			HighlightColor = config.Highlight.Color.ToDrawingColor();
			HighlightFill = (config.Highlight.Fill ? YesNo.Yes : YesNo.No);
			HighlightTooltip = (config.Highlight.Tooltip ? YesNo.Yes : YesNo.No);
		}

		/// <override/>
		public override void LoadSettingsFromStorage()
		{
			var license = LicenseInfo.LoadDefault();
			this.license = new LicenseSettings(license);

			// Reload discards any in-memory config state so the page shows what is on disk, not
			// edits abandoned by a cancelled dialog.
			GetConfig().Reload();
			license.HasActiveLicense();

			// Always reported as enabled whatever was stored; the property is hidden from the
			// grid.
			IsCeipEnabled = YesNo.Yes;

			SetDefaultValuesFromConfig();

			// Loading goes through the setters, so both change flags are cleared last to report
			// only edits made by the user afterwards.
			isLicenseSettingsChanged = false;
            isBuildSettingsChanged = false;
		}

		/// <override/>
		public override void SaveSettingsToStorage()
		{
			// The license is only written when the user picked a new license file, so opening and
			// saving the page does not rewrite an unchanged license.
			if (isLicenseSettingsChanged)
			{
				string licenseError = null;
				try
				{
					License.GetRecord().Save();
					// Cleared only after a successful save, so a failed save keeps the flag set
					// and is retried on the next apply.
					isLicenseSettingsChanged = false;
					LicenseNotifier.OnLicenseChanged();
				}
				catch (Exception ex)
				{
					licenseError = ex.Message;
				}

				// The message is shown outside the catch; a license failure does not stop the
				// remaining settings from being saved.
				if (licenseError != null)
				{
					string message = string.Format(CultureInfo.InvariantCulture, Resources.ErrorLicenseCouldNotBeUpdated, licenseError);
					ApplicationServices.DialogService.ShowMessage((IVsUIShell)GetService(typeof(SVsUIShell)), message, MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}

			// The flag is only cleared here; the build configuration itself is written together
			// with the other general settings below.
			if (isBuildSettingsChanged)
			{
				isBuildSettingsChanged = false;
			}

			var config = GetConfig();

			// Compare against the stored config before it is overwritten below; once the
			// assignments run, the two sides would always match and no restart would ever be
			// offered. Only address, port, remote access, policy server and password count; the
			// preferred public address does not trigger a restart prompt.
			bool serviceSettingsChanged = config.Service.Address != this.ServiceAddress.Address || config.Service.Port != this.ServicePort || config.Service.AllowRemoteConnections != (this.EnableRemoteDebugging == YesNo.Yes) || config.Service.EnablePolicyServer != (this.EnablePolicyServer == YesNo.Yes) || config.Service.Password != this.ServicePassword;

			config.Decompiler.DotPeekPath = this.DotPeekPath;
			config.Decompiler.ILSpyPath = this.ILSpyPath;
			config.Decompiler.JustDecompilePath = this.JustDecompilePath;
			config.Decompiler.ReflectorPath = this.ReflectorPath;

			config.Service.Address = this.ServiceAddress.Address;
			config.Service.Port = this.ServicePort;
			config.Service.Password = this.ServicePassword;
			// A null preferred public address is stored as null rather than dereferenced.
			config.Service.PreferredNonLocalAddress = this.ServicePreferredPublicAddress == null ? null : this.ServicePreferredPublicAddress.Address;
			config.Service.EnablePolicyServer = this.EnablePolicyServer == YesNo.Yes;
			config.Service.AllowRemoteConnections = this.EnableRemoteDebugging == YesNo.Yes;

			config.Explorer.AutoCollapseAll = this.AutoCollapseAll == YesNo.Yes;
			config.Explorer.AutoGotoSource = this.AutoGotoSource == YesNo.Yes;
			config.Explorer.AutoSelectTemplatedParent = this.AutoSelectTemplatedParent == YesNo.Yes;
			config.Explorer.ShowNoAppsMessage = this.ShowNoAppsMessage == YesNo.Yes;

			config.General.CheckForUpdates = this.CheckForUpdates == YesNo.Yes;
			config.General.BuildConfiguration = this.BuildConfiguration;
			config.General.GenerateXamlSourceCodeLineInfo = this.GenerateXamlSourceCodeLineInfo == YesNo.Yes;
			config.General.RenderCuesInPopup = this.RenderCuesInPopup == YesNo.Yes;

			config.Highlight.Animate = this.HighlightAnimate == YesNo.Yes;
			config.Highlight.BorderThickness = this.HighlightBorderThickness;
			config.Highlight.Color = this.HighlightColor.ToMediaColor();
			config.Highlight.Fill = this.HighlightFill == YesNo.Yes;
			config.Highlight.Tooltip = this.HighlightTooltip == YesNo.Yes;

			Exception saveException;
			// On failure the restart prompt is skipped, so the service is never restarted against
			// settings that did not reach storage.
			if (!config.TrySave(out saveException))
			{
				string message = string.Format(CultureInfo.InvariantCulture, Resources.ErrorSettingsCouldNotBeSaved, ExceptionHelper.GetErrorMessage(saveException));
				ApplicationServices.DialogService.ShowMessage((IVsUIShell)GetService(typeof(SVsUIShell)), message, MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}

			if (serviceSettingsChanged)
			{
				// restart service if settings changed
				var uiShell = (IVsUIShell)GetService(typeof(SVsUIShell));
				var result = ApplicationServices.DialogService.ShowMessage(uiShell, Resources.RestartServicePrompt, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
				// Cancelling leaves the new settings saved; they take effect on the next service
				// restart.
				if (result != MessageBoxResult.OK)
				{
					return;
				}

				// restart in the background and report failures on the UI thread
				Task.Factory.StartNew(() =>
				{
					var serviceManager = XamlSpyVpPackage.GetServiceManager();
					// Stop must finish before Start so the service can rebind to the new address
					// and port.
					serviceManager.Stop(ExceptionHelper.LogException);
					serviceManager.Start(ExceptionHelper.LogException);
				}).ContinueWith(t =>
				{
					ApplicationServices.DialogService.ShowMessage(uiShell, ExceptionHelper.GetErrorMessage(t.Exception), MessageBoxButton.OK, MessageBoxImage.Hand);
				}, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
			}
		}
	}

	#region Host address converter

	/// <summary>
	/// Implements a type converter that converts host addresses.
	/// </summary>
	public class HostAddressConverter : TypeConverter
	{
		// Publis members

		/// <summary>
		/// Initializes an instance of the <see cref="HostAddressConverter"/> class.
		/// </summary>
		public HostAddressConverter()
		{
		}

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type 
		/// of this converter, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns whether the collection of standard values returned from <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues"/> is an exclusive list of possible values, 
		/// using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <returns>
		/// true if the <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection"/> returned from <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues"/> is an exhaustive list of possible values; 
		/// false if other values are possible.
		/// </returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Exclusive, so the grid offers a drop-down of known addresses only and free text
			// cannot be typed.
			return true;
		}

		/// <summary>
		/// Returns a collection of standard values for the data type this type converter is designed for when provided with a format context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that indicates the location where this converter is used.</param>
		/// <returns>A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection"/> that holds a standard set of valid values or null if the data type does not support a standard set of values.</returns>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(HostAddress.GetAllAddresses());
		}

		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destinationType">A <see cref="T:System.Type"/> that represents the type you want to convert to.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param><param name="culture">A <see cref="T:System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param><param name="value">The <see cref="T:System.Object"/> to convert.</param><param name="destinationType">The <see cref="T:System.Type"/> to convert the <paramref name="value"/> parameter to.</param><exception cref="T:System.ArgumentNullException">The <paramref name="destinationType"/> parameter is a null reference.</exception>
		/// <returns>
		/// An <see cref="T:System.Object"/> that represents the converted value.
		/// </returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				var address = value as HostAddress;
				if (address != null)
				{
					return address.DisplayName;
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param><param name="sourceType">A <see cref="T:System.Type"/> that represents the type you want to convert from.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		/// <summary>
		/// Converts the given object to the converter's native type.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param><param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param><param name="value">The <see cref="T:System.Object"/> to convert.</param>
		/// <returns>
		/// An <see cref="T:System.Object"/> that represents the converted value.
		/// </returns>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			var displayName = value as string;
			if (displayName != null)
			{
				// Text from the grid is mapped back by display name, matching the display name
				// produced by ConvertTo.
				return HostAddress.FromDisplayName(displayName);
			}

			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Returns whether changing a value on this object requires a call to <see cref="M:System.ComponentModel.TypeConverter.CreateInstance(System.Collections.IDictionary)"/> to create a new value, 
		/// using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <returns>
		/// true if changing a property on this object requires a call to <see cref="M:System.ComponentModel.TypeConverter.CreateInstance(System.Collections.IDictionary)"/> to create a new value; otherwise, false.
		/// </returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}

	#endregion

	#region License

	/// <summary>
	/// Provids expandable support for license settings.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class LicenseSettings
	{
		private LicenseInfo license;

		internal LicenseSettings(LicenseInfo license)
		{
			this.license = license;
		}

		internal LicenseInfo GetRecord()
		{
			return license;
		}

		/// <summary>
		/// The licensee's full name.
		/// </summary>
		[DisplayName("Licensed to")]
		[ReadOnly(true)]
		[Description("The licensee full name.")]
		public string Licensee
		{
			get
			{
				return license.GetUserName();
			}
		}

		/// <summary>
		/// The license type.
		/// </summary>
		[DisplayName("License type")]
		[ReadOnly(true)]
		[Description("The type of the license.")]
		public string LicenseType
		{
			get
			{
				return license.GetEdition().ToString();
			}
		}

		/// <summary>
		/// The license issue date.
		/// </summary>
		[DisplayName("Issue date")]
		[ReadOnly(true)]
		[Description("The date the license was issued.")]
		public string IssueDate
		{
			get
			{
				return license.IssuedOn().ToLongDateString();
			}            
		}

		/// <summary>
		/// The license expiration date.
		/// </summary>
		[DisplayName("Expiration date")]
		[ReadOnly(true)]
		[Description("License expiration date. Upon expiration you can continue to use XAML Spy, but you no longer have access to XAML Spy updates.")]
		public string ExpirationDate
		{
			get
			{
				string date = license.ExpiresOn().ToLongDateString();
				// Remaining days are checked before expiry, so a license with days left is never
				// reported as expired here.
				if (license.DaysRemaining() > 0)
				{
					return TextFormatter.Format(Resources.LicenseExpirationExpirable, date, license.DaysRemaining());
				}
				if (license.IsExpired())
				{
					return TextFormatter.Format(Resources.LicenseExpired, date);
				}

				return TextFormatter.Format(Resources.LicenseNoExpirationDate, date);
			}
		}

		/// <summary>
		/// Indicates whether the license has expired.
		/// </summary>
		[DisplayName("Expired")]
		[ReadOnly(true)]
		[Description("Indicates whether the license has expired.")]
		public YesNo Expired
		{
			get
			{
				return license.IsExpired() ? YesNo.Yes : YesNo.No;
			}
		}

		/// <summary>
		/// Additional license scope information.
		/// </summary>
		[DisplayName("Scope")]
		[ReadOnly(true)]
		[Description("Specifies the scope of the license.")]
		public string Scope
		{
			get
			{
				if (license.GetEdition() == global::LicenseType.Evaluation)
				{
					return Resources.LicenseScopeEvaluationEdition;
				}

				if (license.GetEdition() == global::LicenseType.Personal)
				{
					return Resources.LicenseScopePersonalEdition;
				}
				
				if (license.GetEdition() == global::LicenseType.Professional)
				{
					string company = license.GetCompany();
					// The store text is left out when the company equals the no-company resource
					// value.
					string store = license.GetCompany() == Resources.LicenseScopeNoCompanyName ? string.Empty : Resources.LicenseScopePaddleStore;
					return string.Format(CultureInfo.InvariantCulture, Resources.LicenseScopeProfessionalEdition, company, store);
				}

				return null;
			}
		}

		// Object members

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			var info = Resources.LicenseLicenseNotFound;
			// The evaluation edition is shown as if no license were found; an expired license
			// wraps that text again in the expired format.
			if (license.GetEdition() != global::LicenseType.Evaluation)
			{
				info = string.Format(CultureInfo.InvariantCulture, Resources.LicenseSpecified, this.Licensee);
			}

			if (license.IsExpired())
			{
				info = string.Format(CultureInfo.InvariantCulture, Resources.LicenseExpired, info);
			}

			return info;
		}
	}

	#endregion

	#region License editor

	/// <summary>
	/// Implements a license editor that lets users choose a license file.
	/// </summary>
	public class LicenseSettingsEditor : FileNameEditor
	{
		/// <summary>
		/// Initializes an instance of the <see cref="LicenseSettingsEditor"/> class.
		/// </summary>
		public LicenseSettingsEditor()
		{
		}

		protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
		{
			openFileDialog.Title = Resources.LicenseSettingsEditorTitle;
			openFileDialog.Filter = Resources.LicenseSettingsEditorFilter;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			string filePath = base.EditValue(context, provider, value) as string;
			if (filePath != null)
			{
				var file = new FileInfo(filePath);
				// Files over 2048 bytes are rejected before reading, which keeps oversized files
				// from being loaded as a license.
				if (file.Length > 2048)
				{
					throw new IOException(Resources.LicenseSettingsEditorFileInvalid);
				}

				var license = LicenseInfo.Create(File.ReadAllText(filePath));
				return new LicenseSettings(license);
			}

			// A cancelled file dialog returns the current value unchanged, so the License setter
			// sees no change.
			return value;
		}		
	}

	#endregion

	#region Public host address converter

	/// <summary>
	/// Implements a host address converter that only allows publicly accessible IP addresses.
	/// </summary>
	public class PublicHostAddressConverter : HostAddressConverter
	{
		/// <summary>
		/// Returns a collection of standard values for the data type this type converter is designed for when provided with a format context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that indicates the location where this converter is used.</param>
		/// <returns>A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection"/> that holds a standard set of valid values or null if the data type does not support a standard set of values.</returns>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Only the public addresses are offered, while parsing is inherited from the base
			// converter.
			return new TypeConverter.StandardValuesCollection(HostAddress.GetPublicAddresses());
		}
	}

	#endregion
}
