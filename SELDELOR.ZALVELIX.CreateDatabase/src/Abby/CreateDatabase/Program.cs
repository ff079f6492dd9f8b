/*
 * Adds one ActiveResident row with no resident id through AbbyContext and saves it. Any exception
 * is written to the system event log instead of being rethrown.
 */
using System;
using System.Diagnostics;
using SELDELOR.Abby.Entities;
using SELDELOR.Abby.SystemEventLogging;

namespace SELDELOR.Abby.CreateDatabase
{
    internal static class Program
    {
        private static void Main()
        {
            try
            {
                using (var context = new AbbyContext()) // Create database
                {                    
                    // ResidentId is null, so the saved row refers to no resident.
                    var activeResident = new ActiveResident { ResidentId = null };                    
                    context.ActiveResident.Add(activeResident);                    
                    context.SaveChanges(); // Save the records to the database
                }
            }
            catch(Exception exception)
            {
                // Only the exception message is logged, and Main then returns normally.
                SystemEventLogger.WriteEntry("Create Database: " + exception.Message, SystemEventLogType.Database, EventLogEntryType.Error);
            }
        }
    }
}
