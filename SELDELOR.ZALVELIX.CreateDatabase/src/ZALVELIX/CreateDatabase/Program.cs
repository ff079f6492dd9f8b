using SELDELOR.ZALVELIX.Entities;
using System.Diagnostics;
using System;
using SELDELOR.Abby.SystemEventLogging;

/// <summary>
/// *****************************************************
/// This is a Console Application to create a .MDF database. 
/// 
/// It inserts a row through ABBYContext so that the database gets created.
/// *****************************************************
/// </summary>
namespace SELDELOR.ZALVELIX.CreateDatabase
{
    class Program
    {
        static void Main()
        {
            try
            {
                using (ABBYContext dbContext = new ABBYContext())
                {
                    // A null ResidentId gives the smallest row that still makes the insert run.
                    ActiveResident activeResident = new ActiveResident
                    {
                        ResidentId = null
                    };

                    dbContext.ActiveResident.Add(activeResident);
                    // SaveChanges is the first call that touches the database, so Entity Framework
                    // builds the schema here; adding the entity alone creates nothing.
                    dbContext.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, so the stack trace and inner exceptions are dropped,
                // and the process exits normally even on failure.
                SystemEventLogger.WriteEntry("Create Database: " + ex.Message, SystemEventLogType.Create_Database, EventLogEntryType.Error);
            }
        }
    }
}
