using Xamarin.Forms;

namespace VelteNia.Presentation.Pages.Menu
{
    /// <summary>
    /// Plain data holder for one info menu entry; the Is/Has/Show flags and TextAlignment are
    /// computed on every read from the stored values, never cached.
    /// </summary>
    public class InfoItem
    {
        Page  page;
        public Page Page
        {
            get { return page; }
            set { page = value; }
        }
        /// <summary>
        /// True if a page to navigate to is set.
        /// </summary>
        public bool IsPage
        {
            get { return Page != null; }
        }
        string visualLinkAddress;
        public string VisualLinkAddress
        {
            get { return visualLinkAddress; }
            set { visualLinkAddress = value; }
        }
        string link;
        public string Link
        {
            get { return link; }
            set { link = value; }
        }
        /// <summary>
        /// True if there is a link to open.
        /// </summary>
        public bool HasLink
        {
            get
            {
                // Whitespace-only counts as no link, same as null.
                return !string.IsNullOrWhiteSpace(Link);
            }
        }
        /// <summary>
        /// If there is a link and a string to display to the user
        /// </summary>
        public bool ShowLink
        {
            get
            {
                // Requires both values to be non-blank, so a link with an empty or whitespace
                // label is still opened but never shown.
                return !string.IsNullOrWhiteSpace(Link) && !string.IsNullOrWhiteSpace(VisualLinkAddress);
            }
        }
        string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        string icon;
        public string Icon
        {
            get { return icon; }
            set { icon = value; }
        }
        /// <summary>
        /// If a link is shown, align Text to the end, else align Text centrally
        /// </summary>
        public TextAlignment TextAlignment
        {
            get
            {
                // Follows ShowLink, not HasLink, so a link without a display label leaves Text
                // centred.
                if (ShowLink) return TextAlignment.End;
                else return TextAlignment.Center;
            }
        }
    }
}
