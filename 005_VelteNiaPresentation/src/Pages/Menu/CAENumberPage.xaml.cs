/*
 * Shows a view model's list of users on a page, clearing each row selection and forwarding taps on
 * inactive users and on a sign-out layout to the view model's commands. The view model is set as
 * binding context before the XAML loads, and later access reads it back from BindingContext.
 */
using System;
using VelteNia.BDO.Users;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Themes;
using VelteNia.Presentation.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CAENumberPage : ContentPage
    {
        public CAENumberPage(CAENumberPageViewModel vm)
        {
            // Set before InitializeComponent, so the XAML's bindings already see the view model.
            BindingContext = vm;
            
            InitializeComponent();
            InitUi();
  
            // Clearing the selection leaves no row highlighted, so the same row can be tapped
            // again.
            caeNumbersListView.ItemSelected += (e, o) => ((ListView)e).SelectedItem = null;
            
        }
        
        private CAENumberPageViewModel vm => BindingContext as CAENumberPageViewModel;
        
        protected override void OnAppearing()
        {
            this.ColorNavigationBar(IxvarelColors.BluePrimary, IxvarelColors.BlueSecondary);
            base.OnAppearing();
            // Runs on every appearance, so the flag and the 200-unit list height are reset each
            // time.
            vm.HasCaeNumbers.Value = true;
            caeNumbersListView.HeightRequest = 200;

        }
        
        private void OnCaeNumberTapped(object e, ItemTappedEventArgs o)
        {
            var ixvarelUser = o.Item as IxvarelUser;
            // Taps on an active user, or on an item that is not an IxvarelUser, do nothing.
            if (ixvarelUser != null && !ixvarelUser.IsActive)
            {
                vm.ItemTappedCommand.Execute(ixvarelUser);
            }
        }

        private void InitUi()
        {
            var tgr = new TapGestureRecognizer();
            tgr.Tapped += SignOutButtonClickHandler;
            signOutStackLayout.GestureRecognizers.Add(tgr);
        }

        private void SignOutButtonClickHandler(object sender, EventArgs e)
        {
            vm.SignOutTappedCommand.Execute();
        }
    }
}
