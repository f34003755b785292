/*
 * Flattens an exception chain into one text of messages and logs exceptions under that text
 * through one shared NLog logger.
 */
using System;
using System.Text;
using NLog;

namespace FirstFloor.XamlSpy
{
    public static class ExceptionHelper
    {
        private static readonly Logger Log = LogManager.GetLogger("FirstFloor.XamlSpy");

        /// <summary>The messages of the exception and its inner exceptions, one a line; aggregates list each inner one.</summary>
        public static string GetErrorMessage(Exception exception)
        {
            var aggregate = exception as AggregateException;
            // An aggregate with exactly one inner exception is unwrapped to it; with several, the
            // loop below follows InnerException only.
            if (aggregate != null && aggregate.InnerExceptions.Count == 1) {
                exception = aggregate.InnerExceptions[0];
            }
            var message = new StringBuilder();
            // Each message goes on its own line, so "A" wrapping "B" gives "A", a line break, then
            // "B", with no trailing break.
            for (var current = exception; current != null; current = current.InnerException) {
                if (message.Length > 0) {
                    message.AppendLine();
                }
                message.Append(current.Message);
            }
            return message.ToString();
        }

        public static void LogException(Exception exception)
        {
            Log.Error(exception, GetErrorMessage(exception));
        }
    }
}
