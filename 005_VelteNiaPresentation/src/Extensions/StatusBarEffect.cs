using Xamarin.Forms;

namespace VelteNia.Presentation.Extensions
{
    /// <summary>
    /// Colours the phone's status bar. The platform exports its effect as "StatusBarEffect" under
    /// the resolution group "VelteNia"; when attached it reads the colour set here, which all
    /// instances share.
    /// </summary>
    public class StatusBarEffect : RoutingEffect
    {
        private static Color s_backgroundColor;

        public StatusBarEffect() : base("VelteNia.StatusBarEffect")
        {
        }

        public static void SetBackgroundColor(Color color)
        {
            s_backgroundColor = color;
        }

        public static Color GetBackgroundColor()
        {
            return s_backgroundColor;
        }
    }
}
