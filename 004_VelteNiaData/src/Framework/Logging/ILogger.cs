using System;
using Microsoft.ApplicationInsights.DataContracts;

namespace VelteNia.Framework.Logging.Contracts
{
    public interface ILogger
    {
        void LogException(Exception exception, params object[] values);

        void LogTrace(string message, string value, SeverityLevel severityLevel);
    }
}
