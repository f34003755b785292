using System.Windows;
using FirstFloor.XamlSpy.Presentation;

namespace FirstFloor.XamlSpy.ApplicationServices
{
    /// <summary>Messages, options and progress, shown the way the host application shows them.</summary>
    public interface IDialogService
    {
        MessageBoxResult ShowMessage(string message, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None);

        void ShowOptions();

        void ShowAddAppWizard();

        ITaskMonitor CreateTaskMonitor(string title);
    }
}
