using System;
using FirstFloor.XamlSpy.SL.RpcServices;
using FirstFloor.XamlSpy;

namespace FirstFloor.XamlSpy.Services {
	/// <summary>
	/// Base class for XAML Spy services.
	/// </summary>
	public abstract class RpcService {
		private string serviceName;

		/// <summary>
		/// Creates a new instance of RpcService.
		/// </summary>
		/// <param name="serviceName">Name for the service.</param>
		protected RpcService(string serviceName) {
			// A null name is refused here, so ServiceName is never null.
			if (serviceName==null) throw new ArgumentNullException("serviceName");
			ServiceName=serviceName;
		}
		/// <summary>
		/// Gets the service name.
		/// </summary>
		/// <value>Service name.</value>
		public string ServiceName { get { return serviceName; } private set { serviceName=value; } }
	}
}
