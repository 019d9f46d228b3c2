// Stand-in for the Android.Content members the Droid head uses (Mono.Android exists only on a
// device): the context with its package name and package manager, and ColorStateList. The package
// name and version come from the app's AndroidManifest.xml, which the head copies beside its
// assembly as the package would carry it.
using System;
using System.IO;
using System.Xml.Linq;
using Android.Content.PM;

namespace Android.Content
{
    /// <summary>What the app runs in: its package, its package manager and its private files.</summary>
    public abstract class Context : Java.Lang.Object
    {
        public virtual string PackageName => Manifest.Current.Package;

        public virtual PackageManager PackageManager { get; } = new PackageManager();

        /// <summary>The app's private files folder: here under the user's local data folder, named by the package.</summary>
        public virtual Java.IO.File FilesDir
        {
            get
            {
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), PackageName, "files");
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
    }

    /// <summary>The installed app's manifest, read once from AndroidManifest.xml beside the app.</summary>
    internal sealed class Manifest
    {
        private const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
        private static readonly Lazy<Manifest> Loaded = new Lazy<Manifest>(Load);

        private Manifest(string package, string versionName, int versionCode)
        {
            Package = package;
            VersionName = versionName;
            VersionCode = versionCode;
        }

        public static Manifest Current => Loaded.Value;

        public string Package { get; }
        public string VersionName { get; }
        public int VersionCode { get; }

        private static Manifest Load()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The app's AndroidManifest.xml is not beside it.", path);
            }
            var root = XDocument.Load(path).Root;
            var versionCode = (string)root.Attribute(XName.Get("versionCode", AndroidNamespace));
            return new Manifest(
                (string)root.Attribute("package"),
                (string)root.Attribute(XName.Get("versionName", AndroidNamespace)),
                versionCode == null ? 0 : int.Parse(versionCode));
        }
    }
}

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The installed package's information; only the running app is installed here.</summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var manifest = Manifest.Current;
            if (packageName != manifest.Package)
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo(manifest.Package, manifest.VersionName, manifest.VersionCode);
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        internal PackageInfo(string packageName, string versionName, int versionCode)
        {
            PackageName = packageName;
            VersionName = versionName;
            VersionCode = versionCode;
        }

        public string PackageName { get; }
        public string VersionName { get; }
        public int VersionCode { get; }
    }

    /// <summary>The configuration changes an activity handles itself (android:configChanges).</summary>
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        private ColorStateList(int defaultColor)
        {
            DefaultColor = defaultColor;
        }

        /// <summary>The colour for every state (ARGB), as ValueOf was given it.</summary>
        public int DefaultColor { get; }

        public static ColorStateList ValueOf(Graphics.Color color)
        {
            return new ColorStateList(color.ToArgb());
        }
    }
}
