/*
 * Stand-in for the Silverlight members of System.Windows that WPF, which stands in for
 * Silverlight's UI here, does not have: application lifetime services and the deployment.
 */
using System.Reflection;

namespace System.Windows
{
    /// <summary>
    /// Passed to application lifetime services when they start.
    /// </summary>
    public class ApplicationServiceContext
    {
    }

    /// <summary>
    /// An object listed in Application.ApplicationLifetimeObjects.
    /// </summary>
    public interface IApplicationService
    {
        void StartService(ApplicationServiceContext context);

        void StopService();
    }

    /// <summary>
    /// The running application's deployment.
    /// </summary>
    public sealed class Deployment
    {
        private static readonly Deployment current = new Deployment();

        public static Deployment Current
        {
            get { return current; }
        }

        /// <summary>
        /// The full name of the application class: the type that holds the entry point.
        /// </summary>
        public string EntryPointType
        {
            get
            {
                var entry = Assembly.GetEntryAssembly();
                return entry == null || entry.EntryPoint == null ? null : entry.EntryPoint.DeclaringType.FullName;
            }
        }
    }
}
