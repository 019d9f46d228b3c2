/*
 * Builds a two-column cell view entirely in code. The left column stacks a caption label over a
 * value label, each bound to a property path on the cell's BindingContext. The right column holds
 * two images whose visibility binds to one shared path: the first image binds directly, the second
 * through the converter kept in the view's own resources. Layout values, font sizes and image
 * sources are parsed from strings with Xamarin.Forms type converters.
 */
using Xamarin.Forms;
using VelteNia.Presentation.Converters;

namespace VelteNia.Presentation.Cells {
    public class CAECell : ContentView {
        private Label captionLabel;

        private Label valueLabel;

        public CAECell() {
            BuildLayout();
        }

        private void BuildLayout() {
            // A fresh dictionary is created and the converter is added before any binding exists,
            // because the second image's binding later fetches that converter from here by the
            // same key.
            Resources = new ResourceDictionary();
            Resources.Add(a.er.axx(), new InverseBooleanConverter());

            var grid = new Grid {
                Padding = new Thickness(10d)
            };
            // The first column holds the text stack and the second holds the icon stack, each
            // placed with Grid.SetColumn.
            grid.ColumnDefinitions.Add(new ColumnDefinition {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(a.er.bhs())
            });
            grid.ColumnDefinitions.Add(new ColumnDefinition {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(a.er.bhk())
            });

            var outerTextStack = new StackLayout {
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetColumn(outerTextStack, 0);
            // Phones and tablets get different padding strings; any other idiom yields null, so
            // the stack keeps its default padding.
            string idiomPadding = Device.Idiom == TargetIdiom.Phone
                ? a.er.ayg()
                : Device.Idiom == TargetIdiom.Tablet ? a.er.ayh() : null;
            if (idiomPadding != null) {
                outerTextStack.Padding = (Thickness)new ThicknessTypeConverter().ConvertFromInvariantString(idiomPadding);
            }

            var textStack = new StackLayout {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical
            };

            // Application.Current must already exist when the cell is built, and the resource
            // entry must be a string; both labels share this font family.
            string fontFamily = (string)Application.Current.Resources[a.er.awm()];

            captionLabel = new Label {
                StyleId = a.er.bhq(),
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString(a.er.beb()),
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.FromRgba(24, 138, 157, 255),
                VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString(a.er.aym()),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = fontFamily
            };
            // The caption text follows a binding path resolved against the cell's BindingContext,
            // so it stays empty until a context is assigned.
            captionLabel.SetBinding(Label.TextProperty, a.er.bht());
            textStack.Children.Add(captionLabel);

            valueLabel = new Label {
                StyleId = a.er.bhr(),
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString(a.er.ayr()),
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.FromRgba(90, 90, 90, 255),
                VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString(a.er.aym()),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = fontFamily
            };
            valueLabel.SetBinding(Label.TextProperty, a.er.bhu());
            textStack.Children.Add(valueLabel);

            outerTextStack.Children.Add(textStack);
            grid.Children.Add(outerTextStack);

            var iconStack = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetColumn(iconStack, 1);

            var flagImage = new Image {
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(a.er.bfq())
            };
            // Both images bind IsVisible to the same path, so one source value drives the
            // visibility of both.
            flagImage.SetBinding(VisualElement.IsVisibleProperty, a.er.bhv());
            iconStack.Children.Add(flagImage);

            var inverseFlagImage = new Image {
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(a.er.bfr())
            };
            // Same path as the first image, but the value passes through the converter registered
            // on this view.
            inverseFlagImage.SetBinding(VisualElement.IsVisibleProperty, new Binding(a.er.bhv(), converter: (IValueConverter)Resources[a.er.axx()]));
            iconStack.Children.Add(inverseFlagImage);

            grid.Children.Add(iconStack);

            // Content is assigned only after the grid has been fully built.
            Content = grid;
        }
    }
}
