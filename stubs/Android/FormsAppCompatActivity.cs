// Stand-in for FormsAppCompatActivity of Xamarin.Forms.Platform.Android (which exists only on a
// device): the activity that runs a Forms app. LoadApplication makes the app current and puts a
// headless Platform under it; the lifecycle sends the app's start, sleep and resume; the back key
// goes to the app's pages first. The last activity created is Current, so whoever hosts the app can
// reach it (to press back, or read what it showed).
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        private static FormsAppCompatActivity _current;

        private Xamarin.Forms.Application _application;
        private Platform _platform;
        private bool _started;
        private bool _paused;

        /// <summary>The activity created last (null before any).</summary>
        public static FormsAppCompatActivity Current => Volatile.Read(ref _current);

        /// <summary>Each page shown since the app was loaded, in order (not the NavigationPage or flyout containers).</summary>
        public IReadOnlyList<Page> ShownPages => _platform?.ShownPages ?? new Page[0];

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Volatile.Write(ref _current, this);
        }

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            if (application == null)
            {
                throw new System.ArgumentNullException(nameof(application));
            }
            _platform?.Dispose();
            _application = application;
            Xamarin.Forms.Application.Current = application;
            _platform = new Platform(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started)
            {
                _started = true;
                _application?.SendStart();
            }
        }

        /// <summary>The window is on screen: its pages appear; after a pause, the app resumes.</summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (_paused)
            {
                _paused = false;
                _application?.SendResume();
            }
            _platform?.Attach();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }

        /// <summary>The back key goes to the app's pages (on the main thread); if none takes it, the activity finishes.</summary>
        public override void OnBackPressed()
        {
            bool handled = false;
            Looper.MainLooper.Send(() => handled = _platform != null && _platform.SendBackButtonPressed());
            if (!handled)
            {
                base.OnBackPressed();
            }
        }

        public override void Finish()
        {
            base.Finish();
            _platform?.Dispose();
        }
    }
}
