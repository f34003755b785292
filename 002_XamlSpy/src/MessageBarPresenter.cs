/*
 * Hosts a message control in the host's root panel and keeps this element's visibility in step
 * with it. Show fills in and shows the control, and the control's Hidden event makes the element
 * invisible again.
 */
using System;
using Windows.UI.Xaml.Controls;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.UI.Controls;

internal sealed class MessageBarPresenter : ElementBase
{
	/// <summary>
	/// The root element must be a Panel, otherwise the cast throws.
	/// </summary>
	public MessageBarPresenter(GridHost host) : base(host)
	{
		this.messageControl = new MessageControl();
		this.messageControl.Hidden += this.OnMessageHidden;
		((Panel)this.GetRootElement()).Children.Add(this.messageControl);
	}

	private void OnMessageHidden(object sender, EventArgs e)
	{
		this.SetIsVisible(false);
	}

	/// <summary>
	/// All control updates run inside UiDispatcher.Invoke. An error message also makes the host's
	/// status indicator visible, drawn in the error brush with a plain Segoe UI font.
	/// </summary>
	public void Show(string text, bool isError, RelayCommand[] commands)
	{
		UiDispatcher.Invoke(delegate
		{
			this.messageControl.Text = text;
			this.messageControl.Background = (isError ? ElementBase.ErrorBrush : ElementBase.InfoBrush);
			this.messageControl.Commands = commands;
			this.messageControl.Show();
			this.SetIsVisible(true);
			if (isError)
			{
				((ElementBase)this.GetHost().GetStatusIndicator()).SetIsVisible(true);
				this.GetHost().GetStatusIndicator().SetForeground(ElementBase.ErrorBrush);
				this.GetHost().GetStatusIndicator().SetFontFamily("Segoe UI");
				this.GetHost().GetStatusIndicator().SetIsBold(false);
			}
		});
	}

	public void Hide()
	{
		this.messageControl.Hide();
	}

	private MessageControl messageControl;
}
