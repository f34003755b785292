using System;
using System.Runtime.ExceptionServices;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;

/// <summary>
/// Runs work on a UI thread: directly when the caller is already on it, else through the
/// dispatcher.
/// </summary>
static class DispatcherHelper
{
	/// <summary>
	/// Runs the function on the dispatcher's thread and waits for its result; an exception it
	/// throws is rethrown to the caller.
	/// </summary>
	public static T Invoke<T>(Func<T> func, CoreDispatcher dispatcher)
	{
		if (dispatcher == null || dispatcher.HasThreadAccess)
			return func();

		T result = default(T);
		ExceptionDispatchInfo error = null;
		dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
		{
			try
			{
				result = func();
			}
			catch (Exception ex)
			{
				error = ExceptionDispatchInfo.Capture(ex);
			}
		}).AsTask().Wait();
		if (error != null)
			error.Throw();
		return result;
	}

	/// <summary>
	/// Runs the action on the main view's UI thread without waiting for it.
	/// </summary>
	public static void Run(Action action)
	{
		var dispatcher = CoreApplication.MainView.CoreWindow.Dispatcher;
		if (dispatcher.HasThreadAccess)
		{
			action();
			return;
		}
		var pending = dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => action());
	}
}
