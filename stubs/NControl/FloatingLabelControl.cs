// Stand-in for NControl's FloatingLabelControl, which no package registry here serves: the app's
// pages use it as an Entry with a PlaceholderFocusedColor, the colour of the floating placeholder while
// the field has focus. Drawing that is the platform renderer's work, so here the colour is held as a
// bindable property that XAML styles and setters can set.
using Xamarin.Forms;

namespace NControl.Controls
{
    public class FloatingLabelControl : Entry
    {
        public static readonly BindableProperty PlaceholderFocusedColorProperty =
            BindableProperty.Create(nameof(PlaceholderFocusedColor), typeof(Color), typeof(FloatingLabelControl), Color.Default);

        public Color PlaceholderFocusedColor
        {
            get { return (Color)GetValue(PlaceholderFocusedColorProperty); }
            set { SetValue(PlaceholderFocusedColorProperty, value); }
        }
    }
}
