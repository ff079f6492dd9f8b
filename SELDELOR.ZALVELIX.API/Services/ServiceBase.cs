/*
 * Gives derived services the ABBYContext through Context. LogException logs the inner exception's
 * message, or else the exception's own, as an error, for example "UserService.Put: message".
 */
using SELDELOR.ZALVELIX.Entities;
using System;
using System.Diagnostics;
using SELDELOR.Abby.SystemEventLogging;

namespace SELDELOR.ZALVELIX.API.Services
{
    public class ServiceBase
    {
        protected ServiceBase(ABBYContext context)
        {
            Context = context;
        }

        protected ABBYContext Context { get; }

        public static void LogException(string method, Exception ex)
        {
            var msg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;

            SystemEventLogger.WriteEntry(method +": " + msg, SystemEventLogType.Exception, EventLogEntryType.Error);
        }
    }
}
