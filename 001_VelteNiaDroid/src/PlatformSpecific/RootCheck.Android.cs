/*
 * Flags the device as rooted when its build tags include test-keys or a known su binary or
 * superuser app exists.
 */
using System.Linq;
using VelteNia.Presentation.Contracts;

namespace VelteNia.Droid.PlatformSpecific
{
    public partial class RootCheck : IRootCheck
    {
        private static readonly string[] SuPaths =
        {
            "/system/app/Superuser.apk", "/sbin/su", "/system/bin/su", "/system/xbin/su", "/data/local/xbin/su",
            "/data/local/bin/su", "/system/sd/xbin/su", "/system/bin/failsafe/su", "/data/local/su"
        };

        public bool Check()
        {
            var tags = Android.OS.Build.Tags;
            // Null tags skip straight to the file probes, which stop at the first path found.
            return (tags != null && tags.Contains("test-keys")) || SuPaths.Any(path => new Java.IO.File(path).Exists());
        }
    }
}
