using Xamarin.Forms;

namespace VelteNia.Presentation.Pages
{
    using Autofac;
    using BDO;
    using Configuration;
    using ViewModels;

    /// <summary>
    /// ViewPage<T> - For inheriting from a page and taking advantage of the framework built in to this class
    /// </summary>
    public abstract class ViewPage<T> : ContentPage
        where T : BaseViewModel
    {
        private readonly T _viewModel;

        protected T ViewModel => _viewModel;

        /// <summary>
        /// Constructor for view page - Sets the view model
        /// as the binding context
        /// </summary>
        protected ViewPage()
        {
            // The view model is resolved from the root container, not from the scope just opened,
            // so its lifetime follows its root registration and ending the scope does not dispose
            // it.
            using (AppContainer.Container.BeginLifetimeScope())
            {
                _viewModel = AppContainer.Container.Resolve<T>();
            }

            // The view model becomes the binding context once, at construction, so bindings in
            // derived pages resolve against this instance.
            BindingContext = ViewModel;
        }
    }
}
