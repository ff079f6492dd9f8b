/*
 * Runs the database-creation program's entry point in-process through reflection and checks the
 * rows it seeds: exactly one active-resident row with no resident, one kiosk and fifteen media
 * path types.
 */
using System.Linq;
using System.Reflection;
using SELDELOR.ZALVELIX.Entities;
using Xunit;

namespace SELDELOR.Tests.CreateDatabase
{
    public class CreateDatabaseTests
    {
        [Fact]
        public void Main_CreatesTheDatabaseWithItsActiveResidentRow()
        {
            TestEnvironment.ResetDatabase();
            var program = Assembly.Load("SELDELOR.ZALVELIX.CreateDatabase").GetType("SELDELOR.ZALVELIX.CreateDatabase.Program");

            // Main is static and non-public, so it is looked up with the NonPublic flag and
            // invoked with no target and no arguments.
            program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

            using (var context = new ABBYContext())
            {
                var row = Assert.Single(context.ActiveResident.ToList());
                Assert.Null(row.ResidentId);
                Assert.Equal(1, context.Kiosk.Count());
                Assert.Equal(15, context.MediaPathType.Count());
            }
        }
    }
}
