/*
 * Code-behind for a page that lists cover works and lets the user add and edit them, while the
 * changes themselves go through the view model's commands. The button and menu handlers pass a
 * Work through a confirmation action sheet that then runs ItemTappedCommand. After an add or a
 * confirmed edit, the list's height is recalculated from the number of covers. Changes to the
 * entries' text update the view model's FormIsValid flag.
 */
using System;
using VelteNia.BDO.Works;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Resources;
using VelteNia.Presentation.Themes;
using VelteNia.Presentation.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Gigs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCoversPage
    {
        public AddCoversPage(AddCoversPageViewModel vm)
        {
            BindingContext = vm;
            InitializeComponent();
            // Selection is cleared at once, so rows never stay highlighted and the same row can be
            // tapped again.
            _coversListView.ItemSelected += (e, v) => ((ListView) e).SelectedItem = null;
        }

        private AddCoversPageViewModel ViewModel => BindingContext as AddCoversPageViewModel;

        protected override void OnAppearing()
        {
            this.ColorNavigationBar(IxvarelColors.RedPrimary, IxvarelColors.RedSecondary);
            base.OnAppearing();
        }

        private async void Edit_ClickedAsync(Work e)
        {
            if (e != null)
            {
                var action = $"{AppResource.EditAction} {e.Title}";
                // The action sheet returns the text of the button that was pressed, so only the
                // edit button's text equals action. Cancel or dismissal skips the command.
                var result = await DisplayActionSheet(string.Format(AppResource.EditActionMessage, e.Title), AppResource.CancelAction, action);
                if (action.Equals(result))
                {
                    ViewModel.ItemTappedCommand.Execute(e);
                    _coversListView.SelectedItem = null;
                   ResizeLayout();
                }
            }
        }

        private void AddButtonClicked(object e, EventArgs a)
        {
            ViewModel.AddCoverCommand.Execute();
            ResizeLayout();
        }

        private void EditButton_OnClicked(object e, EventArgs a)
        {
            var item = (e as Button)?.CommandParameter as Work;
            Edit_ClickedAsync(item);
        }

        private void ResizeLayout()
        {
            var itemsCount = ViewModel.Covers.Count;
            // The extra quarter row adds spare space. For example, a RowHeight of 60 with 3 covers
            // gives 60 * 3.25 = 195.
            _coversListView.HeightRequest = _coversListView.RowHeight * (itemsCount + 0.25);
        }

        private void Entry_OnPropertyChanged(object e, System.ComponentModel.PropertyChangedEventArgs a)
        {
            if (a.PropertyName != nameof(_songTitleEntry.Text))
                return;

            // The form is valid only with a song title plus either a composer name or a composer
            // CAE.
            var validInput = !string.IsNullOrWhiteSpace(_songTitleEntry.Text) &&
                             (!string.IsNullOrWhiteSpace(_composerNameEntry.Text) ||
                              !string.IsNullOrWhiteSpace(_composerCaeEntry.Text));

            ViewModel.FormIsValid.Value = validInput;
        }

        private void DeleteButton_Clicked(object e, EventArgs a)
        {
            var item = (e as MenuItem)?.CommandParameter as Work;
            Edit_ClickedAsync(item);
        }
    }
}
