/*
 * Configures Entity Framework migrations for ABBYContext, requiring explicit migrations and
 * seeding no data.
 */
namespace SELDELOR.ZALVELIX.API.Migrations
{
    using SELDELOR.ZALVELIX.Entities;
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<ABBYContext>
    {
        public Configuration()
        {
            // Model changes therefore need an added code migration before the database can update.
            AutomaticMigrationsEnabled = false;
        }

        protected override void Seed(ABBYContext context)
        {
        }
    }
}
