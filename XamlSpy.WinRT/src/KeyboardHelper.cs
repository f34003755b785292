/// <summary>
/// Static helper methods.
/// </summary>
sealed class KeyboardHelper
{
	/// <summary>
	/// Determines whether both the CTRL and the SHIFT keys are being pressed.
	/// </summary>
	/// <returns><c>true</c> if both keys are pressed; otherwise <c>false</c>.</returns>
	public static bool IsCtrlShiftPressed()
	{
		var window = Windows.UI.Core.CoreWindow.GetForCurrentThread();
		// Both tests mask the Down flag, so a locked key state alone does not count as pressed.
		return ((uint)(window.GetKeyState(Windows.System.VirtualKey.Control) & Windows.UI.Core.CoreVirtualKeyStates.Down) > 0) && ((window.GetKeyState(Windows.System.VirtualKey.Shift) & Windows.UI.Core.CoreVirtualKeyStates.Down) != 0);
	}
}
