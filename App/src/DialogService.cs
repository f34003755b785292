/*
 * Exported through MEF as the IDialogService. Only ShowMessage works: it shows a ModernDialog
 * using a title decoded from the resource strings. The options, wizard and task monitor members
 * throw NotSupportedException.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.ApplicationServices;
using FirstFloor.XamlSpy.Presentation;

[Export(typeof(IDialogService))]
public sealed class DialogService : IDialogService {
    public DialogService() {
    }

    /// <summary>
    /// Only message, title and button reach ModernDialog.ShowMessage.
    /// </summary>
    public MessageBoxResult ShowMessage(string message, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Asterisk) => ModernDialog.ShowMessage(message, ResourceStringReader.DecodeString(1753702431), button);

    public void ShowOptions() => throw new NotSupportedException();

    public void ShowAddAppWizard() => throw new NotSupportedException();

    public ITaskMonitor CreateTaskMonitor(string title) => throw new NotSupportedException();
}
