using System;

internal sealed class DraggableTabHost : HostedElementBase
{
	private FirstFloor.XamlSpy.UI.Controls.TabControl control;

	private Windows.UI.Xaml.Media.TranslateTransform transform;

	private bool moved;

	internal DraggableTabHost(PopupScope scope) : base(scope)
	{
		transform = new Windows.UI.Xaml.Media.TranslateTransform();

		control = new FirstFloor.XamlSpy.UI.Controls.TabControl()
		{
			RenderTransform = transform
		};

		control.Click += OnClick;
		control.Dragging += OnTabDragged;
		((Windows.UI.Xaml.Controls.Panel)GetContent()).Children.Add(control);

		GetContent().Visibility = Windows.UI.Xaml.Visibility.Visible;
	}

	private void OnClick(object sender, EventArgs e)
	{
		TabCommands commands = base.GetScope().GetCommands();

		// While the app is not registered, the app window's scope offers only the reconnect
		// command; all others get the full command list.
		if (!ServiceContainer.GetInstance().IsRegistered() && base.GetScope() == PopupScope.GetScope())
		{
			base.GetScope().GetMessageHost().Show(StringTable.Get(1248526189), true, new FirstFloor.XamlSpy.RelayCommand[] { commands.GetReconnectCommand() });
			return;
		}

		base.GetScope().GetMessageHost().Show(null, false, new FirstFloor.XamlSpy.RelayCommand[] { commands.GetSelectCommand(), commands.GetRulersCommand(), commands.GetGuidesCommand(), commands.GetClearCommand() });
	}

	private void OnTabDragged(object o, FirstFloor.XamlSpy.UI.Controls.DraggingEventArgs e)
	{
		// The range from snapFrom to snapTo is the one tab-width just left of the screen centre; a
		// drop inside it snaps the tab back to the centre.
		var snapFrom = GetSize().Width / 2 - control.ActualWidth;
		var snapTo = snapFrom + control.ActualWidth;

		transform.X += e.Delta.X;
		moved = !(transform.X >= snapFrom && transform.X <= snapTo);

		Update();
	}

	internal void OnOverlayPressed(Windows.Foundation.Point p, Windows.UI.Xaml.FrameworkElement target)
	{
		Show();
	}

	protected override void RefreshTabLayout()
	{
		Update();
	}

	protected override void RefreshIfShown()
	{
		if (IsActive())
		{
			Show();
		}
	}

	private void Update()
	{
		if (moved)
		{
			// A moved tab is kept fully on screen; otherwise it is centred and rounded to a whole
			// pixel.
			transform.X = Math.Max(0, Math.Min(GetSize().Width - control.ActualWidth, transform.X));
		}
		else
		{
			transform.X = Math.Round(GetSize().Width / 2 - control.ActualWidth / 2);
		}
	}

	public bool GetAutoHide()
	{
		return control.AutoHide;
	}

	public void SetAutoHide(bool value)
	{
		control.AutoHide = value;
	}

	public void Show()
	{
		control.Show();
	}

	public void SetIcon(string icon)
	{
		control.SetIcon(icon);
	}

	/// <summary>
	/// The tab is too small for text: its header is the tip shown on it.
	/// </summary>
	public void SetHeader(string header)
	{
		Windows.UI.Xaml.Controls.ToolTipService.SetToolTip(control, header);
	}

	public void SetBackground(Windows.UI.Xaml.Media.Brush brush)
	{
		control.Background = brush;
	}

	public void ResetStyle()
	{
		control.Background = HostedElementBase.DarkBrush;
		control.SetIcon(StringTable.Get(1248522703));
		SetAutoHide(true);
	}
}
