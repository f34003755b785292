/*
 * Carries a Settings instance to event handlers; it is set only in the constructor and read
 * afterwards.
 */
using System;

internal sealed class SettingsEventArgs : EventArgs
{
	private Settings settings;
	public SettingsEventArgs(Settings settings)
	{
		this.SetSettings(settings);
	}
	public Settings GetSettings()
	{
		return this.settings;
	}
	private void SetSettings(Settings value)
	{
		this.settings = value;
	}
}
