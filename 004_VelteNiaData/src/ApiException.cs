using System;
using Microsoft.WindowsAzure.MobileServices;

namespace VelteNia.Data
{
    /// <summary>
    /// Helper class to wrap backend exceptions to a known exception type
    /// </summary>
    public class ApiException : Exception
    {
        /// <summary>
        /// Message reads as HTTP method, request path, then backend message; the backend exception
        /// stays as InnerException.
        /// </summary>
        public ApiException(MobileServiceInvalidOperationException ex)
            : base($"{ex.Request.Method.Method} {ex.Request.RequestUri.AbsolutePath} {ex.Message}", ex)
        {
        }
    }
}
