// Stand-in for the platform's accelerometer. There is none here, so no reading arrives yet.
using System;

namespace RedFiveLabs.Mobile.Sensor
{
    public delegate void AccelerationSensorEventHandler(object sender, AccelerationSensorEventArgs e);

    public class AccelerationSensorEventArgs : EventArgs
    {
        public float X, Y, Z;
    }

    public class AccelerationSensor
    {
        public event AccelerationSensorEventHandler AccelerationChanged;
    }
}
