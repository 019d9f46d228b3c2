using System;
using System.Linq;
using Microsoft.ApplicationInsights.DataContracts;
using Newtonsoft.Json;
using VelteNia.Framework.Logging.Contracts;

namespace VelteNia.Framework.Logging
{
    /// <summary>
    /// Writes exceptions, with the values that go with them, and traces to the console.
    /// </summary>
    public class ConsoleLogger : ILogger
    {
        public void LogException(Exception exception, params object[] values)
        {
            var details = values == null ? string.Empty : string.Join(", ", values.Select(v => JsonConvert.SerializeObject(v)));
            Console.WriteLine($"[Exception] {exception.GetType().Name}: {exception.Message} {details}");
        }

        public void LogTrace(string message, string value, SeverityLevel severityLevel)
        {
            Console.WriteLine($"[{severityLevel}] {message} {value}");
        }
    }
}
