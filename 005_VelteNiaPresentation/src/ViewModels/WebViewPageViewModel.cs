using System;
using VelteNia.Framework.Logging.Contracts;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Resources;
using Xamarin.Forms;

namespace VelteNia.Presentation.ViewModels
{
    /// <summary>
    /// WebViewPageViewModel - View model for the web view page
    /// </summary>
    public class WebViewPageViewModel : BaseViewModel
    {
        private readonly ILogger _logger;

        /// <summary>
        /// WebViewPageViewModel constructor
        /// </summary>
        /// <param name="logger">ILogger</param>
        public WebViewPageViewModel(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// LogException - Log exceptions
        /// </summary>
        /// <param name="exception">The exception to log</param>
        public void LogException(Exception exception)
        {
            // Logging comes before the alert, so the exception is recorded even if showing the
            // alert fails.
            _logger.LogException(exception);

            // The alert call is not awaited, so this method returns before the user dismisses it.
            exception.DisplayAlertResult(AppResources.CommonError, AppResources.CommonOK);
        }
    }
}
