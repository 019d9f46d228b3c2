using System;
using System.Threading.Tasks;
using VelteNia.Presentation.Resources;
using Xamarin.Forms;

namespace VelteNia.Presentation.Extensions
{
    /// <summary>
    /// Shows an exception to the user as an alert on the current main page: the title, the
    /// exception's message and one button to dismiss it.
    /// </summary>
    public static class ExceptionExtensions
    {
        public static Task DisplayAlert(this Exception exception, string title = null, string cancel = null)
        {
            return Application.Current.MainPage.DisplayAlert(title ?? AppResources.CommonError, exception.Message, cancel ?? AppResources.CommonOK);
        }

        /// <summary>
        /// The same alert, for callers that cannot await it and keep the task as their result.
        /// </summary>
        public static Task DisplayAlertResult(this Exception exception, string title = null, string cancel = null)
        {
            return exception.DisplayAlert(title, cancel);
        }
    }
}
