/*
 * Exports an UpdateChecker whose command asks
 * VersionUpdate for a newer release and shows the result through the imported dialog service. The
 * searching flag blocks a second check while one is still awaiting.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.ApplicationServices;
using FirstFloor.XamlSpy.Text;

[Export]
public sealed class UpdateChecker
{
	private bool searching;

	[Import]
	private IDialogService DialogService { get; set; }

	public ICommand CheckUpdateCommand { get; private set; }

	public string Version
	{
		get
		{
			var currentVersion = VersionUpdate.CurrentVersion;
			return TextFormatter.Format("Version {0}.{1}.{2}", currentVersion.Major, currentVersion.Minor, currentVersion.Build);
		}
	}

	public UpdateChecker()
	{
		// The can-execute side reads CanCheckUpdate, which is false while searching is set.
		CheckUpdateCommand = new RelayCommand( _ => CheckForUpdate(), _ => CanCheckUpdate() );
	}

	public bool CanCheckUpdate()
	{
		return !searching;
	}

	public async void CheckForUpdate()
	{
		// Guard: search already in progress
		if (!CanCheckUpdate())
		{
			return;
		}

		searching = true;

		try
		{
			var info = await VersionUpdate.CheckForUpdatesAsync();
			// A null result keeps this default message; otherwise IsIncludedInLicense picks one of
			// two texts.
			string message = "You're using the lastest version.";

			// Show version update result
			if (info != null)
			{
				if (info.IsIncludedInLicense)
				{
					message = TextFormatter.Format("{0} is available. This version is included in your license.", info.Name);
				}
				else
				{
					message = TextFormatter.Format("{0} is available. This version requires an upgraded license. Please contact your sales person.", info.Name);
				}
			}

			DialogService.ShowMessage(message, MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}
		catch (Exception ex)
		{
			var message = TextFormatter.Format("Unable to check for updates at this moment. Please try again later.\n\nError message: {0}", ExceptionHelper.GetErrorMessage(ex));
			DialogService.ShowMessage(message, MessageBoxButton.OK, MessageBoxImage.Hand);
		}

		// Runs after both the success and the error path, so a later check is allowed again.
		searching = false;
	}
}
