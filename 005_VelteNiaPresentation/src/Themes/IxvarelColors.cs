/*
 * A palette of Xamarin.Forms colors read from the running application's resource dictionary, plus
 * a method that returns a subset of them for cycling or picking. Each field is filled once, when
 * the class is first touched, by looking up a key taken from AppResources and casting the result
 * to Color. So Application.Current and its Resources must already be set up before any member here
 * is read.
 */
using System.Collections.Generic;
using VelteNia.Presentation.Resources;
using Xamarin.Forms;

namespace VelteNia.Presentation.Themes
{
    /// <summary>
    /// Colors extracted from the style guide
    /// </summary>
    public static class IxvarelColors
    {
        /// <summary>
        /// All fields are set in the type initializer in declaration order, so a missing key or a
        /// value that is not a Color makes the whole class fail on first use, not just that one
        /// field.
        /// </summary>
        public static readonly Color BluePrimary = (Color)Application.Current.Resources[AppResources.IxvarelColorBluePrimary];
        public static readonly Color BlueSecondary = (Color)Application.Current.Resources[AppResources.IxvarelColorBlueSecondary];
        public static readonly Color RedPrimary = (Color)Application.Current.Resources[AppResources.IxvarelColorRedPrimary];
        public static readonly Color RedSecondary = (Color)Application.Current.Resources[AppResources.IxvarelColorRedSecondary];
        public static readonly Color GreenPrimary = (Color)Application.Current.Resources[AppResources.IxvarelColorGreenPrimary];
        public static readonly Color GreenSecondary = (Color)Application.Current.Resources[AppResources.IxvarelColorGreenSecondary];
        public static readonly Color YellowPrimary = (Color)Application.Current.Resources[AppResources.IxvarelColorYellowPrimary];
        public static readonly Color YellowSecondary = (Color)Application.Current.Resources[AppResources.IxvarelColorYellowSecondary];
        public static readonly Color GreyPrimary = (Color)Application.Current.Resources[AppResources.IxvarelColorGreyPrimary];
        public static readonly Color GreySecondary = (Color)Application.Current.Resources[AppResources.IxvarelColorGreySecondary];
        public static readonly Color GreyAccent1 = (Color)Application.Current.Resources[AppResources.IxvarelColorGreyAccent1];
        public static readonly Color GreyAccent2 = (Color)Application.Current.Resources[AppResources.IxvarelColorGreyAccent2];
        public static readonly Color ClockBackground = (Color)Application.Current.Resources[AppResources.IxvarelColorClockBackground];
        public static readonly Color GreyBackground = (Color)Application.Current.Resources[AppResources.IxvarelColorGreyBackground];

        /// <summary>
        /// Builds a new list on every call with the eight blue, red, green and yellow
        /// primary/secondary colors, in that pair order; the grey, clock and background colors are
        /// left out. Callers can change the returned list without affecting later calls.
        /// </summary>
        public static IEnumerable<Color> List()
        {
            return new List<Color>
            {
                BluePrimary,
                BlueSecondary,
                RedPrimary,
                RedSecondary,
                GreenPrimary,
                GreenSecondary,
                YellowPrimary,
                YellowSecondary
            };
        }
    }
}
