// Stand-in for the platform's device classes. There is no vibrator or screensaver here.
namespace RedFiveLabs.Mobile
{
    public class Vibration
    {
        public void Start(int duration, int intensity) { }
    }

    public static class Utility
    {
        public static bool KeySoundsEnabled { get; set; }
        public static void ResetInactivityTime() { }
    }
}
