// Stand-in for the Android.App members the Droid head uses (Mono.Android exists only on a device):
// the application context, the activity with its lifecycle and window, the [Activity] attribute,
// and Instrumentation, through which whoever hosts the app drives an activity's lifecycle as
// Android would (the lifecycle methods themselves are protected).
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>The running app; its one instance is the app-wide context.</summary>
    public class Application : Context
    {
        private static readonly Lazy<Application> Instance = new Lazy<Application>(() => new Application());

        public static Context Context => Instance.Value;
    }

    public class Activity : Context
    {
        private readonly Lazy<Window> _window;

        public Activity()
        {
            _window = new Lazy<Window>(() => new Window(this));
        }

        public Window Window => _window.Value;

        /// <summary>True once Finish was called: the activity is going away.</summary>
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        /// <summary>The back key: an activity with nothing else to do with it finishes.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void Finish()
        {
            IsFinishing = true;
        }

        /// <summary>Runs action on the main thread: at once when called there, else after the work queued there before it.</summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                Looper.MainLooper.Post(action);
            }
        }

        internal void PerformCreate(Bundle savedInstanceState) => Looper.MainLooper.Send(() => OnCreate(savedInstanceState));
        internal void PerformStart() => Looper.MainLooper.Send(OnStart);
        internal void PerformResume() => Looper.MainLooper.Send(OnResume);
        internal void PerformPause() => Looper.MainLooper.Send(OnPause);
    }

    /// <summary>Calls an activity's lifecycle methods on the main thread, as the system does when it runs an activity.</summary>
    public class Instrumentation : Java.Lang.Object
    {
        public virtual void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.PerformCreate(icicle);
        public virtual void CallActivityOnStart(Activity activity) => activity.PerformStart();
        public virtual void CallActivityOnResume(Activity activity) => activity.PerformResume();
        public virtual void CallActivityOnPause(Activity activity) => activity.PerformPause();
    }

    /// <summary>Declares an activity for the manifest (its entry in AndroidManifest.xml on a device).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }
}
