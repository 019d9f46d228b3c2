/*
 * Builds the gig form page's list cell templates in code. One template makes a text cell whose
 * text and detail are bound to given property paths, with the detail color taken from a resource
 * key. Another wraps a work cell in a view cell. Resource lookup tries the page's resources, then
 * the application's, and throws if neither has the key.
 */
using System.Collections.Generic;
using VelteNia.Framework;
using VelteNia.Presentation.Cells;
using Reactive.Bindings;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Gigs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GigFormPage : BackButtonContentPage
    {
        private DataTemplate CreateDetailTextCellTemplate(string textPath, string detailPath, string detailColorKey)
        {
            return new DataTemplate(() =>
            {
                var cell = new TextCell();
                cell.SetBinding(TextCell.TextProperty, textPath);
                cell.TextColor = Color.Black;
                cell.SetBinding(TextCell.DetailProperty, detailPath);
                // The key is resolved each time a cell is created, so a missing key throws then,
                // not when the template is built.
                cell.DetailColor = (Color)FindResource(detailColorKey);
                return cell;
            });
        }

        private DataTemplate CreateWorkCellTemplate()
        {
            return new DataTemplate(() =>
            {
                var workCell = new WorkCell();
                workCell.VerticalOptions = LayoutOptions.Start;
                var viewCell = new ViewCell();
                viewCell.View = workCell;
                return viewCell;
            });
        }

        private object FindResource(string key)
        {
            // A page entry shadows an application entry with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
