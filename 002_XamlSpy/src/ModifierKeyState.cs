/*
 * Reports whether Ctrl and Shift are both held, testing the Down flag (value 1) of each key's
 * state on the current thread's window.
 */
using Windows.UI.Core;
using Windows.System;

internal sealed class ModifierKeyState
{
	public ModifierKeyState()
	{
	}

	public static bool IsCtrlShiftPressed()
	{
		CoreWindow coreWindow = CoreWindow.GetForCurrentThread();
		return ((int)coreWindow.GetKeyState(VirtualKey.Control) & 1) > 0 && ((int)coreWindow.GetKeyState(VirtualKey.Shift) & 1) != 0;
	}
}
