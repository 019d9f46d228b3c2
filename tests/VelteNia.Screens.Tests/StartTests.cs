using System;
using System.Linq;
using System.Threading.Tasks;
using VelteNia.Presentation;
using VelteNia.Presentation.Controls;
using VelteNia.Presentation.Pages;
using VelteNia.Presentation.Pages.Signing;
using VelteNia.Presentation.Themes;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static VelteNia.Screens.Tests.AppDriver;

namespace VelteNia.Screens.Tests
{
    [Collection("app")]
    public class StartTests
    {
        [Fact]
        public Task AFreshStartShowsSigningInThenSignIn() => OnMain(async () =>
        {
            var activity = Start();

            await WaitForPage<SignInPage>(activity);
            Assert.IsType<SigningInPage>(activity.ShownPages.First());
            Assert.Equal(IxvarelColors.GreyBackground.ToAndroid(), activity.Window.StatusBarColor);
        });

        [Fact]
        public Task ACompromisedDeviceIsWarnedAndTheActivityFinishes() => OnMain(async () =>
        {
            Android.OS.Build.Tags = "release-keys,test-keys";
            try
            {
                var alert = AnswerNextAlert(true);
                var activity = Start();

                Assert.Equal("Detected!", (await alert).Title);
                await WaitFor(() => activity.IsFinishing, "the activity to finish");
            }
            finally
            {
                Android.OS.Build.Tags = "release-keys";
                App.DisableIfCompromised(false);
            }
        });

        [Fact]
        public Task RenderersDrawARoundBoxAndFlatRoundedButtons() => OnMain(async () =>
        {
            var activity = Start();
            await WaitForPage<SignInPage>(activity);
            var box = new RoundedBox { WidthRequest = 40, HeightRequest = 40, HorizontalOptions = LayoutOptions.Start, BackgroundColor = Color.Red };
            var button = new WashButton { CornerRadius = 5, BackgroundColor = Color.Blue };
            var bindingButton = new WashBindingButton { CornerRadius = 3 };
            Application.Current.MainPage = new ContentPage { Content = new StackLayout { Children = { box, button, bindingButton } } };

            var circle = await WaitFor(() => ((Android.Views.View)Platform.GetRenderer(box)).DrawnCanvas.RoundRects.SingleOrDefault(), "the box drawn");
            Assert.Equal((40f, 20f, 20f), (circle.Rect.Width(), circle.Rx, circle.Ry));

            foreach (var (element, radius) in new (Button, float)[] { (button, 20f), (bindingButton, 12f) })
            {
                var control = ((ButtonRenderer)Platform.GetRenderer(element)).Control;
                var shape = (Android.Graphics.Drawables.PaintDrawable)((Android.Graphics.Drawables.RippleDrawable)control.Background).Content;
                Assert.Equal((radius, 0f), (shape.CornerRadius, control.Elevation));
                // Detached, a renderer is handed no element.
                Platform.GetRenderer(element).SetElement(null);
            }
        });

        [Fact]
        public Task BackRunsThePagesOwnActionWhenItAsksForIt() => OnMain(async () =>
        {
            var activity = Start();
            await WaitForPage<SignInPage>(activity);
            var pressed = 0;
            var page = new BackButtonContentPage { EnableBackButtonOverride = true, CustomBackButtonAction = () => pressed++ };
            Application.Current.MainPage = new NavigationPage(page);

            activity.OnBackPressed();
            Assert.Equal((1, false), (pressed, activity.IsFinishing));

            page.EnableBackButtonOverride = false;
            activity.OnBackPressed();
            Assert.Equal(1, pressed);
        });
    }
}
