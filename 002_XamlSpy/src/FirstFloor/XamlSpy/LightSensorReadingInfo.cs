/*
 * Serializable light reading holding one illuminance value. HasEqualValue needs another
 * LightSensorReadingInfo with an equal double, so null, another type or NaN gives false. ToString
 * returns fixed decoded text.
 */
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "lsri")]
    public class LightSensorReadingInfo : SensorReadingInfo {

        public LightSensorReadingInfo() {
        }

        [DataMember(Name = "i")]
        public double IlluminanceInLux { get; set; }

        public override bool HasEqualValue(SensorReadingInfo reading) {
            LightSensorReadingInfo other = reading as LightSensorReadingInfo;
            return other != null && other.IlluminanceInLux == this.IlluminanceInLux;
        }

        public override string ToString() {
            return StringDecoder.Decode(-1650828237);
        }
    }
}
