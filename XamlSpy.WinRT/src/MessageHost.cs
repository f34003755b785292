using Windows.UI.Xaml.Controls;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.UI.Controls;

/// <summary>
/// Hosts a message control that displays notifications.
/// </summary>
sealed class MessageHost : HostedElementBase
{
	#region Fields

	MessageControl messageControl;

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="MessageHost"/> class.
	/// </summary>
	public MessageHost(PopupScope scope)
		: base(scope)
	{
		this.messageControl = new MessageControl();
		// The host stays active only while the message is shown and turns itself off once the
		// control hides.
		this.messageControl.Hidden += delegate { this.SetIsActive(false); };
		((Panel) GetContent()).Children.Add(messageControl);
	}

	/// <summary>
	/// Shows a message in the notification display area.
	/// </summary>
	public void Show(string message, bool isWarning, RelayCommand[] commands)
	{
		// Invoke this method on the UI thread
		DispatcherHelper.Run(delegate
		{
			// Everything runs inside the dispatcher call, because the control may only be touched
			// on the UI thread.
			this.messageControl.Text = message;
			this.messageControl.Background = isWarning ? WarningBrush : NormalBrush;
			this.messageControl.Commands = commands;
			this.messageControl.Show();
			this.SetIsActive(true);
			// Warnings also mark the notification tab with the warning brush and a new header, and
			// disable the tab; normal messages leave the tab as it is.
			if (isWarning)
			{
				this.GetScope().GetNotificationTab().SetIsActive(true);
				this.GetScope().GetNotificationTab().SetBackground(WarningBrush);
				this.GetScope().GetNotificationTab().SetHeader(StringTable.Get(1248525992));
				this.GetScope().GetNotificationTab().SetAutoHide(false);
			}
		});
	}

	/// <summary>
	/// Clears any messages currently being displayed.
	/// </summary>
	public void Hide()
	{
		// Called directly, not through the dispatcher, so callers must already be on the UI
		// thread.
		this.messageControl.Hide();
	}
}
