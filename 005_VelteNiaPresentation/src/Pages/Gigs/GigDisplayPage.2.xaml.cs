/*
 * Handles the page's UI events: a toggle flips the view model's submit-enabled flag, a submit
 * click runs the view model's submit command only after a confirmation prompt, list selections are
 * cleared, and rows are built as work cells.
 */
using Autofac;
using VelteNia.Presentation.Cells;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Pages.Templates;
using System;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Gigs
{
    public partial class GigDisplayPage : ContentPage
    {
        private void ToggleCommand(object sender, EventArgs e)
        {
            var vm = ViewModel;
            // Pressing twice brings the flag back to its starting value.
            vm.SubmitButtonEnabled.Value = !vm.SubmitButtonEnabled.Value;
        }
        private async void SubmitClicked(object sender, EventArgs e)
        {
            try
            {
                // ConfigureAwait(true) brings the code back to the captured UI context for the
                // command and any error alert.
                bool submit = await DisplayAlert(TextTemplates.SubmitComment, TextTemplates.SubmitConfirmation,
                Templates.ActionTemplates.Positive, Templates.ActionTemplates.Dismiss).ConfigureAwait(true);

                if (submit)
                {
                    ViewModel.SubmitCommand.Execute();
                }
            }
            catch (Exception ex)
            {
                // Any failure from the prompt or the command is shown to the user here, since an
                // async void handler has no caller to catch it.
                await ex.DisplayAlert(Templates.ActionTemplates.Uh, Templates.ActionTemplates.Ok);
            }
        }

        /// <summary>
        /// Rows only show the set list; a selection is cleared at once.
        /// </summary>
        private void ListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListView.SelectedItem = null;
        }

        private static DataTemplate CreateWorkCellTemplate()
        {
            // The factory runs once per row, so each row gets its own top-aligned WorkCell.
            return new DataTemplate(() => new ViewCell
            {
                View = new WorkCell { VerticalOptions = LayoutOptions.Start }
            });
        }
    }
}
