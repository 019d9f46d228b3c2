using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Microsoft.AspNetCore.Builder;
using VelteNia.Backend;
using VelteNia.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelteNia.Screens.Tests
{
    /// <summary>
    /// Starts the backend stand-in once, points the app's settings at it and keeps the app's files
    /// in a folder of the test run's own.
    /// </summary>
    public sealed class BackendFixture : IDisposable
    {
        public readonly WebApplication Backend;

        public BackendFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "veltenia-screens-" + Environment.ProcessId));
            Backend = BackendServer.Start("http://127.0.0.1:0");
            var address = new Uri(Backend.Urls.First());
            Environment.SetEnvironmentVariable("VELTENIA_BACKENDURL", address.ToString());
            Environment.SetEnvironmentVariable("VELTENIA_GOOGLEPLACESHOST", address.Host);
            Environment.SetEnvironmentVariable("VELTENIA_GOOGLEPLACESPORT", address.Port.ToString());
            Environment.SetEnvironmentVariable("VELTENIA_USESECUREGOOGLEAPICALLS", "false");
        }

        public void Dispose() => Backend.DisposeAsync().AsTask().Wait();
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<BackendFixture>
    {
    }

    /// <summary>
    /// Drives the app as Android and its user would.
    /// </summary>
    public static class AppDriver
    {
        private static readonly System.Collections.Generic.List<object> Kept = new System.Collections.Generic.List<object>();

        /// <summary>An activity of the driver's own, through which it reaches the app's main thread.</summary>
        private static readonly Activity Driver = new Activity();

        /// <summary>
        /// Runs a test on the app's main thread, where a user's taps and typing arrive: what it
        /// awaits comes back there after the work in hand, as on a device.
        /// </summary>
        public static Task OnMain(Func<Task> test)
        {
            var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            Driver.RunOnUiThread(async () =>
            {
                try { await test(); done.SetResult(); }
                catch (Exception exception) { done.SetException(exception); }
            });
            return done.Task;
        }

        /// <summary>
        /// Creates MainActivity and runs OnCreate, OnStart and OnResume, as Android does at start.
        /// </summary>
        public static MainActivity Start()
        {
            var activity = new MainActivity();
            var instrumentation = new Instrumentation();
            instrumentation.CallActivityOnCreate(activity, null);
            instrumentation.CallActivityOnStart(activity);
            instrumentation.CallActivityOnResume(activity);
            return activity;
        }

        /// <summary>
        /// Waits up to ten seconds for probe to give a value other than null or false.
        /// </summary>
        public static async Task<T> WaitFor<T>(Func<T> probe, string what)
        {
            for (var deadline = DateTime.UtcNow.AddSeconds(10); DateTime.UtcNow < deadline; await Task.Delay(20))
            {
                T value = default;
                try { value = probe(); } catch (NullReferenceException) { } catch (InvalidOperationException) { }
                if (value != null && !(value is bool b && !b)) return value;
            }
            throw new TimeoutException("Waited in vain for " + what);
        }

        /// <summary>
        /// The page shown last of the given type.
        /// </summary>
        public static Task<T> WaitForPage<T>(MainActivity activity) where T : Page
            => WaitFor(() => activity.ShownPages.OfType<T>().LastOrDefault(), typeof(T).Name);

        /// <summary>Does act and waits for a page of type T shown after it.</summary>
        public static Task<T> Next<T>(MainActivity activity, Action act) where T : Page
        {
            var shown = activity.ShownPages.Count;
            act();
            return WaitFor(() => activity.ShownPages.Skip(shown).OfType<T>().LastOrDefault(), typeof(T).Name);
        }

        /// <summary>
        /// Subscribes to an alert or action sheet signal. MessagingCenter holds subscribers and
        /// handlers only weakly, so the handler (and the subscriber it names) is kept for the run.
        /// </summary>
        public static void Subscribe<TArgs>(object subscriber, string signal, Action<Page, TArgs> handler)
        {
            lock (Kept) Kept.Add(handler);
            MessagingCenter.Subscribe(subscriber, signal, handler);
        }

        /// <summary>
        /// Answers the next alert (the next titled title, if given; others stay unanswered) with
        /// accept (or cancel) and gives it back.
        /// </summary>
        public static Task<AlertArguments> AnswerNextAlert(bool accept, string title = null)
        {
            var asked = new TaskCompletionSource<AlertArguments>(TaskCreationOptions.RunContinuationsAsynchronously);
            var subscriber = new object();
            Subscribe<AlertArguments>(subscriber, Page.AlertSignalName, (page, args) =>
            {
                if (title != null && args.Title != title) return;
                MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
                args.SetResult(accept);
                asked.TrySetResult(args);
            });
            return asked.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }
    }
}
