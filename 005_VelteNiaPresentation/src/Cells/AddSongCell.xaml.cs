/*
 * Shows a label's current text in an alert when the label is tapped, with a fixed title for each
 * of the two labels.
 */
using System;
using VelteNia.Presentation.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddSongCell : ContentView
    {
        public AddSongCell()
        {
            // Must run first, because it creates ReferenceLabel and TitleLabel.
            InitializeComponent();

            AddTapGesture(ReferenceLabel, "Χρήση αυτής της λειτουργίας");
            AddTapGesture(TitleLabel, "Τίτλος");
        }

        private void AddTapGesture(Label label, string title)
        {
            try
            {
                var tapGesture = new TapGestureRecognizer();
                // Reads label.Text at tap time, so later text changes appear in the alert.
                tapGesture.Tapped += (sender, e) =>
                    Application.Current.MainPage.DisplayAlert(title, label.Text, "OK");
                label.GestureRecognizers.Add(tapGesture);
            }
            catch (Exception ex)
            {
                // Errors go to this extension instead of escaping the constructor.
                ex.DisplayAlertResult("Error", "An error occurred.");
            }
        }
    }
}
