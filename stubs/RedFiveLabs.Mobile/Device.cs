// Stand-in for the platform's device classes. There is no vibrator here, so Vibration writes a
// line to standard output for each vibration it is asked for; there is no screensaver either.
using System;

namespace RedFiveLabs.Mobile
{
    public class Vibration
    {
        public void Start(int duration, int intensity)
        {
            Console.WriteLine("Vibration: {0} ms at intensity {1}", duration, intensity);
        }
    }

    public static class Utility
    {
        public static bool KeySoundsEnabled { get; set; }

        public static void ResetInactivityTime()
        {
        }
    }
}
