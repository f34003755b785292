using System;
using FirstFloor.XamlSpy;

/// <summary>
/// The commands the tab menu of a scope offers: select an element by tapping it, show or hide
/// the rulers, show or hide the guides, clear the selection, and reconnect to the desktop tool.
/// Each command closes the menu; a command that fails shows its error in the message bar.
/// </summary>
sealed class TabCommands
{
	readonly PopupScope scope;
	readonly RelayCommand select;
	readonly RelayCommand rulers;
	readonly RelayCommand guides;
	readonly RelayCommand clear;
	readonly RelayCommand reconnect;

	public TabCommands(PopupScope scope)
	{
		this.scope = scope;
		this.select = Create("Select", () => scope.GetAdorner().Activate());
		this.rulers = Create("Rulers", () => scope.GetRulers().SetIsActive(!scope.GetRulers().IsActive()));
		this.guides = Create("Guides", () => scope.GetGuides().SetIsActive(!scope.GetGuides().IsActive()));
		this.clear = Create("Clear", () =>
		{
			foreach (var each in PopupScope.GetScopes())
				each.GetAdorner().SetSelected(null);
		});
		this.reconnect = Create("Reconnect", () => ServiceContainer.GetInstance().ReRegisterPending());
	}

	RelayCommand Create(string displayName, Action action)
	{
		return new RelayCommand(parameter =>
		{
			this.scope.GetMessageHost().Hide();
			try
			{
				action();
			}
			catch (Exception ex)
			{
				this.scope.GetMessageHost().Show(ex.Message, true, new RelayCommand[0]);
			}
		}) { DisplayName = displayName };
	}

	public RelayCommand GetSelectCommand()
	{
		return this.select;
	}

	public RelayCommand GetRulersCommand()
	{
		return this.rulers;
	}

	public RelayCommand GetGuidesCommand()
	{
		return this.guides;
	}

	public RelayCommand GetClearCommand()
	{
		return this.clear;
	}

	public RelayCommand GetReconnectCommand()
	{
		return this.reconnect;
	}
}
