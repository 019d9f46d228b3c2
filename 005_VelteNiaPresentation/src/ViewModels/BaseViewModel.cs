using System.Reactive.Linq;
using System.Threading.Tasks;
using Reactive.Bindings;
using Xamarin.Forms;

namespace VelteNia.Presentation.ViewModels
{
    /// <summary>
    /// Base of every view model: the busy flags and navigation on the page stack the user sees.
    /// </summary>
    public abstract class BaseViewModel
    {
        protected BaseViewModel()
        {
            IsNotBusy = IsBusy.Select(isBusy => !isBusy).ToReactiveProperty();
        }

        public ReactiveProperty<bool> IsBusy { get; } = new ReactiveProperty<bool>(false);

        /// <summary>
        /// Always the opposite of IsBusy.
        /// </summary>
        public ReactiveProperty<bool> IsNotBusy { get; }

        /// <summary>
        /// The navigation of the current main page; under the menu that is its detail page's, since
        /// the menu page itself has no stack.
        /// </summary>
        public INavigation NavigationService =>
            Application.Current.MainPage is MasterDetailPage menuPage
                ? menuPage.Detail.Navigation
                : Application.Current.MainPage.Navigation;

        protected Task PushAsync(Page page) => NavigationService.PushAsync(page);

        protected Task PopAsync() => NavigationService.PopAsync();

        protected Task PopToRootAsync() => NavigationService.PopToRootAsync();
    }
}
