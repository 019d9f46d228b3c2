// Stand-in for the Android.OS and Android.Runtime members the Droid head uses (Mono.Android exists only
// on a device): the saved-state bundle, the build tags the root check reads, and the resource id
// update that the generated Resource classes call.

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
