using System.Linq;
using Xamarin.Forms;

namespace VelteNia.Presentation.Extensions
{
    public static class PageExtensions
    {
        /// <summary>
        /// Colours the bar of the navigation page holding the page, with white text, and the status
        /// bar.
        /// </summary>
        public static void ColorNavigationBar(this Page page, Color barColor, Color statusBarColor)
        {
            if (page.Parent is NavigationPage navigationPage)
            {
                navigationPage.BarBackgroundColor = barColor;
                navigationPage.BarTextColor = Color.White;
            }

            page.ColorStatusBar(statusBarColor);
        }

        /// <summary>
        /// Colours the status bar through a new StatusBarEffect, which reads the colour when it is
        /// attached. It replaces the page's earlier one, so repeated appearances keep one.
        /// </summary>
        public static void ColorStatusBar(this Page page, Color statusBarColor)
        {
            StatusBarEffect.SetBackgroundColor(statusBarColor);
            page.Effects.Remove(page.Effects.OfType<StatusBarEffect>().FirstOrDefault());
            page.Effects.Add(new StatusBarEffect());
        }
    }
}
