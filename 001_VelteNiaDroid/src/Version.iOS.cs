/*
 * Returns the app's version name by asking the package manager for the current package's info on
 * each read.
 */
using VelteNia.Presentation.Contracts;

namespace VelteNia.Droid
{
    public class Version : Java.Lang.Object, IVersion
    {
        public string Value
        {
            get
            {
                var context = Android.App.Application.Context;
                return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            }
        }
    }
}
