// Stands in for Android's part in starting the app (there is no device here): it starts the backend
// and Places stand-in, points the app's settings at it, creates MainActivity and drives OnCreate,
// OnStart and OnResume as Android would, then runs the app's main thread on the process's main
// thread, printing each page and alert the app shows, until Ctrl+C or the activity finishes.
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using VelteNia.Backend;
using VelteNia.Droid;

namespace VelteNia.AndroidHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var backend = BackendServer.Start(args.FirstOrDefault() ?? "http://127.0.0.1:0"))
            {
                var address = new Uri(backend.Urls.First());
                Console.WriteLine($"Backend and Places stand-in on {address}");
                Environment.SetEnvironmentVariable("VELTENIA_BACKENDURL", address.ToString());
                Environment.SetEnvironmentVariable("VELTENIA_GOOGLEPLACESHOST", address.Host);
                Environment.SetEnvironmentVariable("VELTENIA_GOOGLEPLACESPORT", address.Port.ToString());
                Environment.SetEnvironmentVariable("VELTENIA_USESECUREGOOGLEAPICALLS", "false");

                Looper.PrepareMainLooper();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; Looper.MainLooper.Quit(); };
                backend.Lifetime.ApplicationStopping.Register(Looper.MainLooper.Quit);

                var activity = new MainActivity();
                var instrumentation = new Instrumentation();
                instrumentation.CallActivityOnCreate(activity, null);
                instrumentation.CallActivityOnStart(activity);
                instrumentation.CallActivityOnResume(activity);

                using (new Timer(_ => { if (activity.IsFinishing) Looper.MainLooper.Quit(); }, null, 500, 500))
                {
                    Looper.Loop();
                }
            }
        }
    }
}
