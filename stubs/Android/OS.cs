// Stand-in for the Android host: Bundle, and the main looper whose Handler.Post runs the action on the
// device's main context (the device program's; without one, at once).
using System;
using Android.App;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public sealed class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public Looper Looper { get; }

        public bool Post(Action action)
        {
            Host.Post(action);
            return true;
        }
    }
}
