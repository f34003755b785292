using System;

internal sealed class DraggableTabHost : HostedElementBase
{
	private FirstFloor.XamlSpy.UI.Controls.TabControl control;

	private Windows.UI.Xaml.Media.TranslateTransform transform;

	private bool widthFound;

	internal DraggableTabHost(PopupScope scope) : base(scope)
	{
		transform = new Windows.UI.Xaml.Media.TranslateTransform();

		control = new FirstFloor.XamlSpy.UI.Controls.TabControl()
		{
			RenderTransform = transform
		};

		control.Click += OnClick;
		control.Dragging += OnTabDragged;
		((Windows.UI.Xaml.Controls.Panel)ry()).Children.Add(control);

		ry().Visibility = Windows.UI.Xaml.Visibility.Visible;
	}

	private void OnClick(object sender, EventArgs e)
	{
		TabCommands commands = base.a().tk();

		// Only the first scope shows the single licence-style command when the service condition
		// is false; all others get the full command list.
		if (!ServiceContainer.up().un() && base.a() == PopupScope.tq())
		{
			base.a().to().a(StringTable.a(1248526189), true, new FirstFloor.XamlSpy.RelayCommand[] { commands.j() });
			return;
		}

		base.a().to().a(null, false, new FirstFloor.XamlSpy.RelayCommand[] { commands.e(), commands.d(), commands.b(), commands.c() });
	}

	private void OnTabDragged(object o, FirstFloor.XamlSpy.UI.Controls.DraggingEventArgs e)
	{
		// The range from maxX to minX is the one tab-width just left of the screen centre; a drop
		// inside it snaps the tab back to the centre.
		var maxX = rz().Width / 2 - control.ActualWidth;
		var minX = maxX + control.ActualWidth;

		transform.X += e.Delta.X;
		widthFound = !(transform.X >= maxX && transform.X <= minX);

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
		if (sb())
		{
			Show();
		}
	}

	private void Update()
	{
		if (widthFound)
		{
			// A moved tab is kept fully on screen; otherwise it is centred and rounded to a whole
			// pixel.
			transform.X = Math.Max(0, Math.Min(rz().Width - control.ActualWidth, transform.X));
		}
		else
		{
			transform.X = Math.Round(rz().Width / 2 - control.ActualWidth / 2);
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

	public void SetIcon(string v)
	{
		control.SetIcon(v);
	}

	public void SetBackground(Windows.UI.Xaml.Media.Brush v)
	{
		control.Background = v;
	}

	public void ResetStyle()
	{
		control.Background = HostedElementBase.hs;
		control.SetIcon(StringTable.a(1248522703));
		SetAutoHide(true);
	}
}
