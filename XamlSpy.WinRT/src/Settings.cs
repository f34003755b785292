/*
 * The settings object that SettingsEventArgs carries; its callers read no member of it.
 */
internal sealed class Settings
{
}
