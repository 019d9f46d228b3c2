// Stand-in for the Java interop base types of Mono.Android (Java.Lang.Object, Java.IO.File), which
// exist only on an Android device: plain .NET classes, so the Droid head compiles and runs headless.
namespace Java.Lang
{
    /// <summary>Base of the platform's objects; here an ordinary .NET object with no Java peer.</summary>
    public class Object
    {
    }
}

namespace Java.IO
{
    /// <summary>A path on the device's file system; here the host's file system.</summary>
    public class File : Java.Lang.Object
    {
        private readonly string _path;

        public File(string path)
        {
            _path = path;
        }

        public string Path => _path;

        public string AbsolutePath => System.IO.Path.GetFullPath(_path);

        public bool Exists()
        {
            return System.IO.File.Exists(_path) || System.IO.Directory.Exists(_path);
        }
    }
}
