using Xamarin.Forms;

namespace VelteNia.Presentation.Controls
{
    /// <summary>
    /// A frame that holds one list card.
    /// </summary>
    public class CardView : Frame
    {
    }
}
