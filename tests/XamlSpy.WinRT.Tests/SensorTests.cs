using System;
using System.Collections.Generic;
using System.Reflection;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Services;
using Xunit;

// A reading whose comparison runs while the sensor service is sending it, as a client's call may.
internal sealed class ProbeReading : SensorReadingInfo
{
    public Action WhileSending;

    public override bool HasEqualValue(SensorReadingInfo reading)
    {
        if (WhileSending != null) WhileSending();
        return false;
    }
}

// The sensor service's listeners and readings; with no sensors here, readings are pushed as the
// sensors' events push them.
public class SensorTests
{
    [Fact]
    public void AListenerThatRegistersWhileAReadingIsSentStaysAndOneNotReachedDropsOut()
    {
        var service = new SensorService();
        var push = typeof(SensorService).GetMethod("DoOnReadingChanged", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(SensorReadingInfo) }, null);
        var start = DateTimeOffset.Now;
        service.RegisterListener(Guid.NewGuid());
        push.Invoke(service, new object[] { new ProbeReading { Timestamp = start } });
        var late = Guid.NewGuid();
        service.RegisterListener(Guid.NewGuid());
        push.Invoke(service, new object[] { new ProbeReading { Timestamp = start.AddSeconds(2), WhileSending = () => service.RegisterListener(late) } });
        var listeners = (List<Guid>)typeof(SensorService).GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(service);
        Assert.Equal(new[] { late }, listeners);
    }

    [Fact]
    public void SimpleOrientationReadingDescribesItsOrientation()
    {
        Assert.Equal("sosr Rotated90DegreesCounterclockwise", new SimpleOrientationSensorReadingInfo { Orientation = "Rotated90DegreesCounterclockwise" }.ToString());
    }
}
