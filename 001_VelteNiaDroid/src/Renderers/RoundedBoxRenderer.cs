/*
 * Draws RoundedBox elements on Android as a filled, anti-aliased shape in the element's background
 * colour, with a corner radius of half the view's width. OnElementChanged enables drawing and
 * requests a redraw, after which Draw paints the shape without calling the base drawing.
 */
using Android.Content;
using Android.Graphics;
using VelteNia.Droid.Renderers;
using VelteNia.Presentation.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Rect = Android.Graphics.Rect;

[assembly: ExportRenderer(typeof(RoundedBox), typeof(RoundedBoxRenderer))]
namespace VelteNia.Droid.Renderers
{
    public class RoundedBoxRenderer : BoxRenderer
    {
        public RoundedBoxRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
        {
            base.OnElementChanged(e);

            // Clears the flag that lets Android skip drawing this view.
            SetWillNotDraw(false);

            Invalidate();
        }

        public override void Draw(Canvas canvas)
        {
            var element = Element as RoundedBox;
            var rect = new Rect();
            var paint = new Paint();

            if (element == null)
            {
                return;
            }

            paint.Color = element.BackgroundColor.ToAndroid();
            paint.AntiAlias = true;
            GetDrawingRect(rect);
            // A 100-pixel-wide view gets radius 50, which gives a taller view semicircular top and
            // bottom ends.
            float roundValue = (float)(rect.Width() / 2d);
            canvas.DrawRoundRect(new RectF(rect), roundValue, roundValue, paint);
        }
    }
}
