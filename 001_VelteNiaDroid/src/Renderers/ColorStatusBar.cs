/*
 * Effect that, when attached, paints the status bar of the shared Globals window with the color
 * StatusBarEffect reports; detaching restores nothing.
 */
using Android.Graphics;

using VelteNia.Presentation.Extensions;
using Xamarin.Forms.Platform.Android;

namespace VelteNia.Droid.Renderers
{
    public class ColorStatusBar : PlatformEffect
    {
        protected override void OnAttached()
        {
            Color color = StatusBarEffect.GetBackgroundColor().ToAndroid();
            Globals.Window.SetStatusBarColor(color);
        }

        protected override void OnDetached()
        {
        }
    }
}
