// Stand-in for the platform's accelerometer. There is none here: its readings are the lines
// "x y z" given on standard input.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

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

        public AccelerationSensor()
        {
            // A background thread, so that waiting for input does not keep the process alive.
            new Thread(() => Read(Console.In)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Raises AccelerationChanged for each line of three numbers, until the reader ends.
        /// </summary>
        public void Read(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                float[] values = new float[3];
                bool reading = parts.Length == 3;
                for (int i = 0; reading && i < 3; i++)
                    reading = float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
                if (reading && AccelerationChanged != null)
                    AccelerationChanged(this, new AccelerationSensorEventArgs { X = values[0], Y = values[1], Z = values[2] });
            }
        }
    }
}
