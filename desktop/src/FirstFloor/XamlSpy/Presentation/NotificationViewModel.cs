using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.Text;

namespace FirstFloor.XamlSpy.Presentation
{
    public enum NotificationStatus
    {
        Busy,
        Error,
        Info
    }

    /// <summary>A message shown to the user, under an id that a later message of the same kind replaces.</summary>
    public class Notification
    {
        public int Id { get; set; }

        public NotificationStatus Status { get; set; }

        public string Message { get; set; }
    }

    /// <summary>The messages the host shows above its explorer, such as progress, errors and a newer release.</summary>
    [Export]
    public class NotificationViewModel : NotifyPropertyChanged
    {
        private readonly ObservableCollection<Notification> notifications = new ObservableCollection<Notification>();

        public ObservableCollection<Notification> Notifications
        {
            get { return notifications; }
        }

        /// <summary>Shows the formatted message under the id, in place of what the id showed.</summary>
        public void AddNotification(int id, NotificationStatus status, string message, params object[] args)
        {
            var notification = new Notification { Id = id, Status = status, Message = args == null || args.Length == 0 ? message : TextFormatter.Format(message, args) };
            var index = notifications.TakeWhile(n => n.Id != id).Count();
            if (index < notifications.Count) {
                notifications[index] = notification;
            }
            else {
                notifications.Add(notification);
            }
        }

        public void ClearNotification(int id)
        {
            foreach (var notification in notifications.Where(n => n.Id == id).ToArray()) {
                notifications.Remove(notification);
            }
        }
    }
}
