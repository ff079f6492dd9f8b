/*
 * Sets up Entity Framework migrations for AbbyContext, turning off automatic migrations and adding
 * no seed data.
 */
namespace SELDELOR.Abby.API.Migrations {
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<AbbyContext> {
        public Configuration() {
            // Model changes therefore need an explicitly added migration before the database can
            // be updated.
            AutomaticMigrationsEnabled = false;
        }

        protected override void Seed(AbbyContext context) {
        }
    }
}
