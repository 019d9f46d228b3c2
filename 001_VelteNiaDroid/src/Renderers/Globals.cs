/*
 * Holds one Android window in static state so the status bar effect can paint through it.
 */
using Android.App;
using Android.Views;

namespace VelteNia.Droid.Renderers
{
    public static class Globals
    {
        private static Window _window;

        public static Window Window
        {
            get { return _window; }
            set { _window = value; }
        }
    }
}
