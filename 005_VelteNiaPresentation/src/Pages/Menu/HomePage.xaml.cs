/*
 * Builds the home page in code as a grid of seven equal rows. The top three rows hold a header
 * image, a title and three counters, and each of the two tiles below spans two rows. Each counter
 * shows a spinner while HasDeadline.Value is false and its count label while it is true. The
 * constructor must build the controls before it binds the title or attaches taps.
 */
using VelteNia.Framework;
using VelteNia.Presentation.Constants;
using VelteNia.Presentation.Converters;
using VelteNia.Presentation.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Menu
{
    public partial class HomePage : ViewPage<HomePageViewModel>
    {
        private RelativeLayout headerLayout, firstTileLayout, secondTileLayout;
        private Image headerImage, firstTileImage, firstTileIcon, secondTileImage, secondTileIcon;
        private Label headerLabel, firstCountLabel, secondCountLabel, thirdCountLabel;

        // The deadline's days, hours and minutes, and the tiles that open my gigs and a new gig.
        private Label agt, agu, agv;
        private RelativeLayout agx, aha;

        public HomePage(string title)
        {
            Title = title;
            // This creates every control field, so the title binding, aliases and tap recognizers
            // must come after it or they hit null.
            InitializeComponent();
            // The header shows the page's title: the user's name, which the menu sets.
            headerLabel.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

            agt = firstCountLabel;
            agu = secondCountLabel;
            agv = thirdCountLabel;
            agx = firstTileLayout;
            aha = secondTileLayout;

            // The tile's labels and icons are input-transparent, so a tap on them still reaches
            // the tile's recognizer.
            var myGigsTap = new TapGestureRecognizer();
            myGigsTap.Tapped += BtnMyGigs;
            agx.GestureRecognizers.Add(myGigsTap);
            var newGigTap = new TapGestureRecognizer();
            newGigTap.Tapped += BtnNewGig;
            aha.GestureRecognizers.Add(newGigTap);
        }

        /// <summary>
        /// Each OnIdiom value is cast once when this runs, giving for example count text of 30 on a
        /// phone and 100 on a tablet.
        /// </summary>
        private void InitializeComponent()
        {
            var inverseBooleanConverter = new InverseBooleanConverter();

            var activityIndicatorStyle = new Style(typeof(ActivityIndicator));
            activityIndicatorStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            activityIndicatorStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 30d });
            activityIndicatorStyle.Setters.Add(new Setter { Property = ActivityIndicator.ColorProperty, Value = Color.White });
            activityIndicatorStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = new Binding("HasDeadline.Value", converter: inverseBooleanConverter) });
            activityIndicatorStyle.Setters.Add(new Setter { Property = ActivityIndicator.IsRunningProperty, Value = new Binding("HasDeadline.Value", converter: inverseBooleanConverter) });

            var countLabelStyle = new Style(typeof(Label));
            countLabelStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = "-" });
            countLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            countLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            countLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            countLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            countLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = (double)new OnIdiom<double> { Phone = 30, Tablet = 100 } });
            countLabelStyle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = new Binding("HasDeadline.Value") });

            var captionLabelStyle = new Style(typeof(Label));
            captionLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            captionLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            captionLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            captionLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["DefaultFontFamily"] });
            captionLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = (double)new OnIdiom<double> { Phone = 14, Tablet = 20 } });

            var counterStackStyle = new Style(typeof(StackLayout));
            counterStackStyle.Setters.Add(new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Vertical });
            counterStackStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            counterStackStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = (Color)Application.Current.Resources["AccentColor"] });
            counterStackStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = (Thickness)new OnIdiom<Thickness> { Phone = new Thickness(10), Tablet = new Thickness(15) } });
            counterStackStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = (Thickness)new OnIdiom<Thickness> { Phone = new Thickness(5), Tablet = new Thickness(10) } });
            counterStackStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = (double)new OnIdiom<double> { Phone = 100, Tablet = 200 } });

            Resources = new ResourceDictionary();
            Resources.Add("InverseBooleanConverter", inverseBooleanConverter);
            Resources.Add("ActivityIndicatorStyle", activityIndicatorStyle);
            Resources.Add("CountLabelStyle", countLabelStyle);
            Resources.Add("CaptionLabelStyle", captionLabelStyle);
            Resources.Add("CounterStackStyle", counterStackStyle);

            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"]
            };
            for (int i = 0; i < 7; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }

            // Header with title and counters
            headerLayout = new RelativeLayout { BackgroundColor = Color.Black };
            Grid.SetRow(headerLayout, 0);
            Grid.SetColumn(headerLayout, 0);
            Grid.SetRowSpan(headerLayout, 3);

            headerImage = new Image
            {
                Source = "header_background",
                BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"],
                Aspect = Aspect.AspectFill
            };
            headerLayout.Children.Add(headerImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width * 1),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height * 1));

            headerLabel = new Label
            {
                Text = "Title",
                TextColor = Color.White,
                FontSize = new OnIdiom<double> { Phone = 24, Tablet = 36 },
                InputTransparent = true,
                FontFamily = (string)Application.Current.Resources["DefaultFontFamily"],
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            headerLayout.Children.Add(headerLabel,
                yConstraint: Constraint.RelativeToParent(parent => parent.Height * 0.25 + 0),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width * 1));

            var counterLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var firstCounterStack = new StackLayout { Style = counterStackStyle };
            firstCounterStack.Children.Add(new ActivityIndicator { Style = activityIndicatorStyle });
            firstCountLabel = new Label { Style = countLabelStyle };
            firstCounterStack.Children.Add(firstCountLabel);
            firstCounterStack.Children.Add(new Label { Text = "First", Style = captionLabelStyle });
            counterLayout.Children.Add(firstCounterStack);

            var secondCounterStack = new StackLayout { Style = counterStackStyle };
            secondCounterStack.Children.Add(new ActivityIndicator { Style = activityIndicatorStyle });
            secondCountLabel = new Label { Style = countLabelStyle };
            secondCounterStack.Children.Add(secondCountLabel);
            secondCounterStack.Children.Add(new Label { Text = "Second", Style = captionLabelStyle });
            counterLayout.Children.Add(secondCounterStack);

            var thirdCounterStack = new StackLayout { Style = counterStackStyle };
            thirdCounterStack.Children.Add(new ActivityIndicator { Style = activityIndicatorStyle });
            thirdCountLabel = new Label { Style = countLabelStyle };
            thirdCounterStack.Children.Add(thirdCountLabel);
            thirdCounterStack.Children.Add(new Label { Text = "Third", Style = captionLabelStyle });
            counterLayout.Children.Add(thirdCounterStack);

            headerLayout.Children.Add(counterLayout,
                yConstraint: Constraint.RelativeToView(headerImage, (parent, view) => view.Height * 0.5 + 0),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width * 1));

            grid.Children.Add(headerLayout);

            // First tile
            firstTileLayout = new RelativeLayout { BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"] };
            Grid.SetRow(firstTileLayout, 3);
            Grid.SetColumn(firstTileLayout, 0);
            Grid.SetRowSpan(firstTileLayout, 2);

            firstTileImage = new Image { Source = "first_tile_background", Aspect = Aspect.AspectFill };
            firstTileLayout.Children.Add(firstTileImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width * 1),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height * 1));

            var firstTileLabel = new Label
            {
                Text = "First tile",
                TextColor = Color.White,
                FontSize = new OnIdiom<double> { Phone = 30, Tablet = 50 },
                InputTransparent = true,
                FontFamily = "DefaultFont",
                Margin = new Thickness(20, 0, 0, 0)
            };
            firstTileLayout.Children.Add(firstTileLabel,
                yConstraint: Constraint.RelativeToParent(parent => parent.Height * 0 + 30));

            firstTileIcon = new Image
            {
                Source = "first_tile_icon",
                Opacity = 0.3,
                Aspect = Aspect.AspectFit,
                InputTransparent = true
            };
            firstTileLayout.Children.Add(firstTileIcon,
                Constraint.RelativeToParent(parent => parent.Width * 0.63 + 0),
                Constraint.RelativeToParent(parent => parent.Height * 0.07),
                Constraint.RelativeToParent(parent => parent.Width * 0.33),
                Constraint.RelativeToParent(parent => parent.Height * 0.4));

            grid.Children.Add(firstTileLayout);

            // Second tile
            secondTileLayout = new RelativeLayout { BackgroundColor = (Color)Application.Current.Resources["SecondaryColor"] };
            Grid.SetRow(secondTileLayout, 5);
            Grid.SetColumn(secondTileLayout, 0);
            Grid.SetRowSpan(secondTileLayout, 2);

            secondTileImage = new Image { Source = "second_tile_background", Aspect = Aspect.AspectFill };
            secondTileLayout.Children.Add(secondTileImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width * 1),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height * 1));

            var secondTileLabel = new Label
            {
                Text = "Second tile",
                TextColor = Color.White,
                FontSize = new OnIdiom<double> { Phone = 30, Tablet = 50 },
                InputTransparent = true,
                FontFamily = "DefaultFont",
                Margin = new Thickness(20, 0, 0, 0)
            };
            secondTileLayout.Children.Add(secondTileLabel,
                yConstraint: Constraint.RelativeToParent(parent => parent.Height * 0 + 30));

            secondTileIcon = new Image
            {
                Source = "second_tile_icon",
                Opacity = 0.3,
                Aspect = Aspect.AspectFit,
                InputTransparent = true
            };
            secondTileLayout.Children.Add(secondTileIcon,
                Constraint.RelativeToParent(parent => parent.Width * 0.63 + 0),
                Constraint.RelativeToParent(parent => parent.Height * 0.07),
                Constraint.RelativeToParent(parent => parent.Width * 0.33),
                Constraint.RelativeToParent(parent => parent.Height * 0.4));

            grid.Children.Add(secondTileLayout);

            Content = grid;
        }
    }
}
