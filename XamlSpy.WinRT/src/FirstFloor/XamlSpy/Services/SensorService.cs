/*
 * Relays readings from the device's Windows sensors to remote clients that have registered as
 * listeners. The constructor subscribes to the default instance of each of seven sensor types.
 * Every event handler turns its reading into a SensorReadingInfo through ReadingConverter and
 * passes it to one shared dispatcher. The dispatcher drops repeats and too-frequent updates, sends
 * the rest to the current listeners, then prunes clients the send did not reach. The listener list
 * and the last-reading cache are shared between sensor event threads and remote calls, so every
 * access goes through syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Windows.Devices.Sensors;

namespace FirstFloor.XamlSpy.Services {

	public class SensorService : RpcService
	{
		#region Fields

		private Accelerometer accelerometer;
		private Compass compass;
		private Gyrometer gyrometer;
		private Inclinometer inclinometer;
		private OrientationSensor orientationSensor;
		private LightSensor lightSensor;
		private SimpleOrientationSensor simpleOrientationSensor;
		private List<Guid> listeners = new List<Guid>();
		/// <summary>
		/// Holds the last reading forwarded for each concrete reading type, so each sensor is
		/// compared only against its own previous update.
		/// </summary>
		private Dictionary<Type, SensorReadingInfo> readings = new Dictionary<Type, SensorReadingInfo>();
		private object syncRoot = new object();

		#endregion

		#region Constructors

		public SensorService()
			: base("SensorService")
		{
            // Each sensor sits in its own try block, so a failure on one leaves later sensors
            // unaffected. A sensor that is absent or fails in GetDefault keeps a null field, and
            // GetCurrentReadings then skips it.
            try
			{
                accelerometer = Accelerometer.GetDefault();
				if (accelerometer != null)
				{
					accelerometer.ReadingChanged += DoOnReadingChanged;
				}
			} 
			catch (System.Exception){ }

			try
			{
                compass = Compass.GetDefault();
				if (compass != null)
				{
					compass.ReadingChanged += DoOnReadingChanged;
				}
			}
			catch (System.Exception){ }

			try
			{
                gyrometer = Gyrometer.GetDefault();
				if (gyrometer != null)
				{
					gyrometer.ReadingChanged += DoOnReadingChanged;
				}
			}
			catch (System.Exception){ }

			try
			{
                inclinometer = Inclinometer.GetDefault();
				if (inclinometer != null)
				{
					inclinometer.ReadingChanged += DoOnReadingChanged;
				}
			}
			catch (System.Exception) { }

			try
			{
                orientationSensor = OrientationSensor.GetDefault();
				if (orientationSensor != null)
				{
					orientationSensor.ReadingChanged += DoOnReadingChanged;
				}
			}
			catch (System.Exception){}

			try
			{
                lightSensor = LightSensor.GetDefault();
				if (lightSensor != null)
				{
					lightSensor.ReadingChanged += DoOnReadingChanged;
				}
			}
			catch (System.Exception) { }

			try
			{
                simpleOrientationSensor = SimpleOrientationSensor.GetDefault();
				if (simpleOrientationSensor != null)
				{
					simpleOrientationSensor.OrientationChanged += DoOnReadingChanged;
				}
			}
			catch (System.Exception){}            
		}

		#endregion

		#region Methods

        private void DoOnReadingChanged(Accelerometer sender, AccelerometerReadingChangedEventArgs args)
		{
			DoOnReadingChanged(ReadingConverter.ToInfo(args.Reading));
		}

        private void DoOnReadingChanged(Compass sender, CompassReadingChangedEventArgs args)
        {            
			DoOnReadingChanged(ReadingConverter.ToInfo(args.Reading));
		}

        private void DoOnReadingChanged(Gyrometer sender, GyrometerReadingChangedEventArgs args)
        {            
			DoOnReadingChanged(ReadingConverter.ToInfo(args.Reading));
		}

        private void DoOnReadingChanged(Inclinometer sender, InclinometerReadingChangedEventArgs args)
        {
			DoOnReadingChanged(ReadingConverter.ToInfo(args.Reading));
		}

        private void DoOnReadingChanged(OrientationSensor sender, OrientationSensorReadingChangedEventArgs args)
        {
			DoOnReadingChanged(ReadingConverter.ToInfo(args.Reading));
		}

        private void DoOnReadingChanged(LightSensor sender, LightSensorReadingChangedEventArgs args)
        {
			DoOnReadingChanged(ReadingConverter.ToInfo(args.Reading));
		}

        private void DoOnReadingChanged(SimpleOrientationSensor sender, SimpleOrientationSensorOrientationChangedEventArgs args)
        {
			DoOnReadingChanged(ReadingConverter.ToInfo(simpleOrientationSensor)); // Does not provide reading in args.
		}

        /// <summary>
        /// Snapshots the listeners and the cached reading under the lock, then sends outside it so
        /// a slow send does not block registration or other sensor events.
        /// </summary>
        private void DoOnReadingChanged(SensorReadingInfo reading) {
            var targetClients = new Guid[]{};
            var oldReading = default(SensorReadingInfo);
           
            // Keyed by runtime type, so an accelerometer update never suppresses a compass update.
            var type = reading.GetType();

            lock(syncRoot) {
                targetClients = listeners.ToArray();
                if (!readings.TryGetValue(type, out oldReading)) {
                    oldReading = null;
                }
            }

            // With no listeners the method returns before caching, so the cache only advances
            // while someone is listening.
            if (!targetClients.Any())
                return;

            if (oldReading != null) { // Eliminate duplciate readings or readings within one secop
                if (reading.HasEqualValue(oldReading))
                    return;
                // The cache only changes after a send, so this interval is measured from the last
                // forwarded reading, not the last one received. With the last send at 10.0 s, a
                // differing reading at 10.4 s is dropped, while one at 11.2 s is sent.
                if ((reading.Timestamp - oldReading.Timestamp).TotalSeconds < 1)
                    return;
            }

			var context = ServiceContainer.GetInstance().GetClientContext();
            // The return value lists the clients the send actually reached; the next lock compares
            // it with the snapshot.
            var remoteReceivers = context.SendTo(targetClients, "SensorService", "SensorReadingUpdated", context.GetClientId(), reading);
            // Clients of the snapshot that the send did not reach drop out; a client that
            // registers or unregisters while the send is in flight keeps its change.
            lock(syncRoot) {
                this.listeners.RemoveAll(id => targetClients.Contains(id) && !remoteReceivers.Contains(id));
                // Written only after the send, so a filtered or unsent reading never replaces the
                // cached one.
                readings[type] = reading;
            }            
        }

		#endregion

		#region Remote Methods Exposed to Clients
		

		/// <summary>
		/// A client already in the list is not added again, so it receives each update once.
		/// </summary>
		public void RegisterListener(Guid clientId)
		{
            lock (syncRoot)
            {
                if (!this.listeners.Contains(clientId))
                {
                    this.listeners.Add(clientId);
                }
            }
		}

		public void UnregisterListener(Guid clientId)
		{
            lock (syncRoot)
            {
                // Removing an unknown id has no effect.
                this.listeners.Remove(clientId);
            }
		}

		/// <summary>
		/// Polls each available sensor directly, bypassing the cache and the duplicate and
		/// one-second filters, so a client receives a full snapshot whenever it asks.
		/// </summary>
		public SensorReadingInfo[] GetCurrentReadings() {
            var currentReadings = new List<SensorReadingInfo>();
            
            if(accelerometer != null) {
                currentReadings.Add(ReadingConverter.ToInfo(accelerometer.GetCurrentReading()));
            }
            if (compass != null)
            {
                currentReadings.Add(ReadingConverter.ToInfo(compass.GetCurrentReading()));
            }
            if (gyrometer != null)
            {
                currentReadings.Add(ReadingConverter.ToInfo(gyrometer.GetCurrentReading()));
            }
            if (inclinometer != null)
            {
                currentReadings.Add(ReadingConverter.ToInfo(inclinometer.GetCurrentReading()));
            }
            if (orientationSensor != null)
            {
                currentReadings.Add(ReadingConverter.ToInfo(orientationSensor.GetCurrentReading()));
            }
            if (lightSensor != null)
            {
                currentReadings.Add(ReadingConverter.ToInfo(lightSensor.GetCurrentReading()));
            }
            if (simpleOrientationSensor != null)
            {
                // The simple orientation sensor is passed as the sensor object itself, as in its
                // event handler, rather than as a reading.
                currentReadings.Add(ReadingConverter.ToInfo(simpleOrientationSensor));
            }

            // Null results from the converter are removed, so the array contains only actual
            // readings.
            return currentReadings.Where(r => r != null).ToArray();
		}

		#endregion
	}
}
