// Stand-in for Forms.Init and the platform services of Xamarin.Forms.Platform.Android (which exists
// only on a device). Headless: the main thread is the main Looper's (Android.OS.cs), to which
// BeginInvokeOnMainThread, the timers (real timers) and the animation ticker post their work,
// the screen is a 360 x 640 phone at one pixel per unit, text is measured from its length and font
// size, and the app's properties are kept in a file in the app's files folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;
using Context = Android.Content.Context;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly object Gate = new object();
        private static bool _registered;

        /// <summary>
        /// Readies Xamarin.Forms for the activity: the platform services, the device (an Android
        /// phone), the system resources and property store, and what the loaded assemblies export
        /// (renderers, effects, dependencies).
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            lock (Gate)
            {
                Device.PlatformServices = new AndroidPlatformServices();
                Device.Info = new AndroidDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                if (!_registered)
                {
                    DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                    DependencyService.Register<IDeserializer, PropertiesDeserializer>();
                    Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
                    _registered = true;
                }
            }
        }
    }

    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        internal const double ScreenWidth = 360;
        internal const double ScreenHeight = 640;
        private const double Density = 1;

        public AndroidDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(ScreenWidth * Density, ScreenHeight * Density);
        public override Size ScaledScreenSize => new Size(ScreenWidth, ScreenHeight);
        public override double ScalingFactor => Density;
    }

    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            Looper.MainLooper.Post(action);
        }

        public Ticker CreateTicker() => new TimerTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var text = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    text.Append(b.ToString("x2"));
                }
                return text.ToString();
            }
        }

        /// <summary>Font sizes in units, after the Material type scale.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        /// <summary>No theme colours are defined on this device.</summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new AppFilesStorage(Android.App.Application.Context.FilesDir.AbsolutePath);
        }

        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("Open: " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Looper.MainLooper.Post(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            Platform.Android.FormsAppCompatActivity.Current?.Finish();
        }

        /// <summary>
        /// The size a native view asks for: text by its length and font size (wrapped to the width
        /// it may take), buttons and entry fields with Android's touch-target minimum, images
        /// nothing until loaded, any other control a 40-unit square.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            Size size;
            switch (view)
            {
                case Label label:
                    size = TextSize(label.Text ?? label.FormattedText?.ToString(), label.FontSize, widthConstraint);
                    break;
                case Button button:
                    size = TextSize(button.Text, button.FontSize, widthConstraint - 32);
                    size = new Size(Math.Max(size.Width + 32, 88), Math.Max(size.Height + 24, 48));
                    break;
                case Entry entry:
                    size = Field(TextSize(string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text, entry.FontSize, widthConstraint));
                    break;
                case Editor editor:
                    size = Field(TextSize(string.IsNullOrEmpty(editor.Text) ? editor.Placeholder : editor.Text, editor.FontSize, widthConstraint));
                    break;
                case SearchBar searchBar:
                    size = Field(TextSize(string.IsNullOrEmpty(searchBar.Text) ? searchBar.Placeholder : searchBar.Text, searchBar.FontSize, widthConstraint));
                    break;
                case Picker picker:
                    size = Field(TextSize(picker.SelectedItem?.ToString() ?? picker.Title, picker.FontSize, widthConstraint));
                    break;
                case DatePicker datePicker:
                    size = Field(TextSize(datePicker.Date.ToString(datePicker.Format), datePicker.FontSize, widthConstraint));
                    break;
                case TimePicker timePicker:
                    size = Field(TextSize(DateTime.Today.Add(timePicker.Time).ToString(timePicker.Format), timePicker.FontSize, widthConstraint));
                    break;
                case Image _:
                    size = Size.Zero;
                    break;
                default:
                    size = new Size(40, 40);
                    break;
            }
            return new SizeRequest(new Size(Math.Min(size.Width, widthConstraint), Math.Min(size.Height, heightConstraint)));
        }

        private static Size TextSize(string text, double fontSize, double widthConstraint)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new Size(0, fontSize * 1.2);
            }
            double width = text.Length * fontSize * 0.5;
            int lines = 1;
            if (width > widthConstraint && widthConstraint > 0)
            {
                lines = (int)Math.Ceiling(width / widthConstraint);
                width = widthConstraint;
            }
            return new Size(width, lines * fontSize * 1.2);
        }

        private static Size Field(Size text) => new Size(Math.Max(text.Width, 100), Math.Max(text.Height + 16, 48));
    }

    /// <summary>
    /// The main thread's synchronization context, current on it: what the app awaits there comes
    /// back through the main Looper's queue, after the work in hand, as on a device.
    /// </summary>
    internal sealed class MainThreadContext : SynchronizationContext
    {
        internal static readonly MainThreadContext Instance = new MainThreadContext();

        public override void Post(SendOrPostCallback d, object state) => Looper.MainLooper.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Looper.MainLooper.Send(() => d(state));

        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>Drives animations from a real timer, about sixty frames a second.</summary>
    internal sealed class TimerTicker : Ticker
    {
        private readonly object _gate = new object();
        private readonly Stopwatch _clock = new Stopwatch();
        private Timer _timer;

        protected override void EnableTimer()
        {
            lock (_gate)
            {
                if (_timer != null)
                {
                    return;
                }
                _clock.Restart();
                _timer = new Timer(_ => Looper.MainLooper.Post(Tick), null, 16, Timeout.Infinite);
            }
        }

        protected override void DisableTimer()
        {
            lock (_gate)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        /// <summary>A frame, on the main thread; the next is due 16 ms after it.</summary>
        private void Tick()
        {
            lock (_gate)
            {
                var timer = _timer;
                if (timer == null)
                {
                    return;
                }
                var step = _clock.ElapsedMilliseconds;
                _clock.Restart();
                SendSignals((int)step);
                if (_timer == timer)
                {
                    timer.Change(16, Timeout.Infinite);
                }
            }
        }
    }

    /// <summary>The device's text styles (Device.Styles), sized from the platform's named sizes.</summary>
    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary
            {
                { Device.Styles.TitleStyleKey, LabelStyle(NamedSize.Title) },
                { Device.Styles.SubtitleStyleKey, LabelStyle(NamedSize.Subtitle) },
                { Device.Styles.BodyStyleKey, LabelStyle(NamedSize.Body) },
                { Device.Styles.CaptionStyleKey, LabelStyle(NamedSize.Caption) },
                { Device.Styles.ListItemTextStyleKey, LabelStyle(NamedSize.Medium) },
                { Device.Styles.ListItemDetailTextStyleKey, LabelStyle(NamedSize.Small) }
            };
        }

        private static Style LabelStyle(NamedSize size)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) });
            return style;
        }
    }

    /// <summary>Keeps Application.Properties in a file in the app's files folder, across runs.</summary>
    internal sealed class PropertiesDeserializer : IDeserializer
    {
        private const string FileName = "PropertyStore.xml";
        private static readonly object Gate = new object();

        private static string FilePath => Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, FileName);

        private static DataContractSerializer Serializer() => new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            lock (Gate)
            {
                var path = FilePath;
                if (!File.Exists(path))
                {
                    return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());
                }
                using (var stream = File.OpenRead(path))
                {
                    return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)Serializer().ReadObject(stream));
                }
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (Gate)
            {
                var path = FilePath;
                var temp = path + ".tmp";
                using (var stream = File.Create(temp))
                {
                    Serializer().WriteObject(stream, new Dictionary<string, object>(properties));
                }
                File.Copy(temp, path, true);
                File.Delete(temp);
                return Task.CompletedTask;
            }
        }
    }

    /// <summary>The app's own store (used for cached downloads), a folder in its files folder.</summary>
    internal sealed class AppFilesStorage : IIsolatedStorageFile
    {
        private readonly string _root;

        public AppFilesStorage(string root)
        {
            _root = root;
        }

        private string Full(string path) => Path.Combine(_root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
