using Xamarin.Forms.Xaml;

// Every XAML view of the app is compiled at build time, so a XAML mistake fails the build rather
// than the page at run time.
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
