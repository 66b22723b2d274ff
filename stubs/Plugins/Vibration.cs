// Stand-in for the Vibration plug-in (a device's vibrator is not rebuilt): it remembers whether the
// device would be vibrating now.
using UnityEngine;

public static class Vibration
{
    static float until = -1;

    public static bool IsVibrating => Time.time < until;

    public static void Vibrate(long milliseconds) => until = Time.time + milliseconds / 1000f;

    public static void Cancel() => until = -1;
}
