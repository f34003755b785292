/*
 * Serializable battery reading with a charge percentage and a remaining discharge time.
 * HasEqualValue needs another BatteryReadingInfo with the same percent and an equal TimeSpan,
 * which is compared by ticks. ToString returns fixed decoded text, not the readings.
 */
using System;
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "bri")]
    public class BatteryReadingInfo : SensorReadingInfo {

        public BatteryReadingInfo() {
        }

        [DataMember(Name = "c")]
        public int RemainingChargePercent { get; set; }

        [DataMember(Name = "d")]
        public TimeSpan RemainingDischargeTime { get; set; }

        public override bool HasEqualValue(SensorReadingInfo reading) {
            BatteryReadingInfo other = reading as BatteryReadingInfo;
            return other != null && other.RemainingChargePercent == this.RemainingChargePercent && other.RemainingDischargeTime == this.RemainingDischargeTime;
        }

        public override string ToString() {
            return StringDecoder.Decode(-1650832271);
        }
    }
}
