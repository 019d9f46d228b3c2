using System;
using Xamarin.Forms;

namespace VelteNia.Presentation.Pages.Menu
{
    /// <summary>
    /// IsPage and IsPortalPage are computed separately, so an item can have both a Page and a
    /// PortalPage set, or neither; whitespace-only PortalPage counts as no portal page, while any
    /// non-null Page counts as a page.
    /// </summary>
    public class MasterPageItem
    {
        /// <summary>
        /// Page associated with this menu item
        /// </summary>
        public Page Page { get; set; }

        /// <summary>
        /// Indicates if the item will navigate or not
        /// </summary>
        public bool IsPage => Page != null;

        /// <summary>
        /// Portal page associated with this menu item
        /// </summary>
        public string PortalPage { get; set; }

        /// <summary>
        /// Indicates if the item is a portal page
        /// </summary>
        public bool IsPortalPage => String.IsNullOrWhiteSpace(PortalPage) == false;

        /// <summary>
        /// Title of the item to be displayed in the menu
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Icon associated with the menu item
        /// </summary>
        public string Icon { get; set; }
    }
}
