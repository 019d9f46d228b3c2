// Stand-in for the Android.OS and Android.Runtime members the Droid head uses (Mono.Android exists only
// on a device): the saved-state bundle, the build tags the root check reads, the main thread's looper,
// and the resource id update that the generated Resource classes call.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
    /// <summary>The state an activity is created with; a headless start passes null or an empty one.</summary>
    public class Bundle : Java.Lang.Object
    {
    }

    public static class Build
    {
        /// <summary>
        /// The build's tags (ro.build.tags on a device): "release-keys" on a signed release build,
        /// "test-keys" on a build signed with the public test keys. Settable, so whoever runs the
        /// app can stand in for such a device.
        /// </summary>
        public static string Tags { get; set; } = "release-keys";
    }

    /// <summary>
    /// The app's main thread and its queue, as Android's main looper: work posted to it runs on that
    /// one thread, one item at a time, in the order posted. A host with a thread to give calls
    /// PrepareMainLooper, then Loop, on it (as Android does on the process's main thread); otherwise
    /// the main looper gets a thread of its own when first used.
    /// </summary>
    public sealed class Looper
    {
        private static readonly object Gate = new object();
        private static Looper _main;
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;

        private Looper(Thread thread)
        {
            _thread = thread;
        }

        public static Looper MainLooper
        {
            get
            {
                lock (Gate)
                {
                    if (_main == null)
                    {
                        var thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                        _main = new Looper(thread);
                        thread.Start();
                    }
                    return _main;
                }
            }
        }

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        /// <summary>Makes the calling thread the app's main thread.</summary>
        public static void PrepareMainLooper()
        {
            lock (Gate)
            {
                if (_main != null)
                {
                    throw new InvalidOperationException("The main Looper has already been prepared.");
                }
                _main = new Looper(Thread.CurrentThread);
            }
            SynchronizationContext.SetSynchronizationContext(Xamarin.Forms.MainThreadContext.Instance);
        }

        /// <summary>
        /// Runs the main thread's queue on the calling thread, the main thread, until Quit. An
        /// exception that escapes an item is printed, as the platform reports it, and the loop goes on.
        /// </summary>
        public static void Loop()
        {
            var looper = MainLooper;
            if (!looper.IsCurrentThread)
            {
                throw new InvalidOperationException("Only the main thread runs the main Looper.");
            }
            SynchronizationContext.SetSynchronizationContext(Xamarin.Forms.MainThreadContext.Instance);
            foreach (var work in looper._queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception exception)
                {
                    Console.WriteLine("FATAL EXCEPTION: main " + exception);
                }
            }
        }

        /// <summary>Ends Loop once the work queued so far has run; work posted later is dropped.</summary>
        public void Quit() => _queue.CompleteAdding();

        /// <summary>Queues work to run after what is queued already; false once the looper has quit.</summary>
        internal bool Post(Action work)
        {
            try
            {
                _queue.Add(work);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>Runs work on the main thread and waits for it (at once when already there); its exception is the caller's.</summary>
        internal void Send(Action work)
        {
            if (IsCurrentThread)
            {
                work();
                return;
            }
            ExceptionDispatchInfo failure = null;
            using (var done = new ManualResetEventSlim())
            {
                if (!Post(() =>
                {
                    try { work(); }
                    catch (Exception exception) { failure = ExceptionDispatchInfo.Capture(exception); }
                    finally { done.Set(); }
                }))
                {
                    return;
                }
                done.Wait();
            }
            failure?.Throw();
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// On a device this copies the app's final resource ids into the Resource classes of the
        /// libraries it uses. Here no library brings resources and no packager assigns ids: the
        /// app's own generated constants are the whole table, so there is nothing to copy.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
