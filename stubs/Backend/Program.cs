// Stand-in for the app's mobile backend and the Google Places web service (see BackendServer.cs):
// starts them from the command line on --urls, else VELTENIA_BACKENDURL, else http://127.0.0.1:5080.
using System;
using Microsoft.Extensions.Hosting;

namespace VelteNia.Backend
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var i = Array.IndexOf(args, "--urls");
            var url = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("VELTENIA_BACKENDURL") ?? "http://127.0.0.1:5080";
            var app = BackendServer.Start(url);
            Console.WriteLine("Backend and Places stand-in listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }
    }
}
