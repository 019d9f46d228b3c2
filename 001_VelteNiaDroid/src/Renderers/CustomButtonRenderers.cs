/*
 * Android renderers for two button controls replace the native button background with a ripple
 * over a rounded fill of the element's background color, and remove elevation. One renderer styles
 * the button only when an element is attached. The binding variant also restyles after every
 * element property change, so bound color or corner radius updates show. Both build the same
 * drawable in the same steps.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using VelteNia.Droid.Renderers;
using VelteNia.Presentation.Controls;

[assembly: ExportRenderer(typeof(WashButton), typeof(CustomButtonRenderer))]
[assembly: ExportRenderer(typeof(WashBindingButton), typeof(CustomBindingButtonRenderer))]

namespace VelteNia.Droid.Renderers
{
    public class CustomBindingButtonRenderer : ButtonRenderer
    {
        public CustomBindingButtonRenderer(Context context) : base(context)
        {
        }
        /// <summary>
        /// Runs base handling first so the native control is current, then rebuilds the whole
        /// background for any property change, including ones unrelated to appearance.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            var element = Element;

            var normal = new PaintDrawable(element.BackgroundColor.ToAndroid());
            // Corner radius is scaled by 4 into pixels, so a CornerRadius of 5 gives a 20-pixel
            // radius.
            normal.SetCornerRadius((float)element.CornerRadius * 4);

            var colorstatelist = ColorStateList.ValueOf(AColor.LightGray);
            // Touches ripple in light gray over the rounded fill; with a null mask the ripple is
            // clipped to the fill's shape.
            var drawable = new RippleDrawable(colorstatelist, normal, null);

            Control.SetBackground(drawable);
            // Zero elevation removes the shadow a raised button would draw beneath the new
            // background.
            Control.Elevation = 0;
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            var element = Element;
            // A detached renderer gets no new element and has nothing to style.
            if (element == null)
                return;

            var normal = new PaintDrawable(element.BackgroundColor.ToAndroid());
            normal.SetCornerRadius((float)element.CornerRadius * 4);

            var colorstatelist = ColorStateList.ValueOf(AColor.LightGray);
            var drawable = new RippleDrawable(colorstatelist, normal, null);

            Control.SetBackground(drawable);
            Control.Elevation = 0;
        }
    }
    public class CustomButtonRenderer : ButtonRenderer
    {
        public CustomButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            var element = Element;
            // A detached renderer gets no new element and has nothing to style.
            if (element == null)
                return;

            var normal = new PaintDrawable(element.BackgroundColor.ToAndroid());
            normal.SetCornerRadius((float)element.CornerRadius * 4);

            var colorstatelist = ColorStateList.ValueOf(AColor.LightGray);
            var drawable = new RippleDrawable(colorstatelist, normal, null);

            Control.SetBackground(drawable);
            Control.Elevation = 0;
        }
    }
}
