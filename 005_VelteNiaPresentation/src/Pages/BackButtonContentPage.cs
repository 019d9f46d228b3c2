using System;
using VelteNia.Presentation.Resources;
using Xamarin.Forms;

namespace VelteNia.Presentation.Pages
{
    /// <summary>
    /// BackButtonContentPage - For being able to override back button press default behavior
    /// </summary>
    public class BackButtonContentPage : ContentPage
    {
        /// <summary>
        /// The property name comes from the resource file, so that entry must stay unique on this
        /// page type. It defaults to false, meaning the back button keeps its default behaviour
        /// until this is set.
        /// </summary>
        public static readonly BindableProperty EnableBackButtonOverrideProperty =
            BindableProperty.Create(AppResources.BackButtonContentPageEnableBackButtonOverrideProperty,
                typeof(bool), typeof(BackButtonContentPage), false, BindingMode.TwoWay);

        /// <summary>
        /// May be null; it is stored here only, and code that handles the back button press has to
        /// check for null before invoking it.
        /// </summary>
        private Action _customBackButtonAction;

        /// <summary>
        /// Exposes the base's back button press override.
        /// </summary>
        public Action CustomBackButtonAction
        {
            get => _customBackButtonAction;
            set => _customBackButtonAction = value;
        }

        /// <summary>
        /// Exposes the base's bool property for enabling back button process.
        /// </summary>
        public bool EnableBackButtonOverride
        {
            get => (bool) GetValue(EnableBackButtonOverrideProperty);
            set => SetValue(EnableBackButtonOverrideProperty, value);
        }
    }
}
