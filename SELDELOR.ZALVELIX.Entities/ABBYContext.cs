/*
 * Entity Framework context over the application's database. It uses the connection string named
 * ABBYContext and has one DbSet per table the services use. Lazy loading is off, so related
 * entities load only when a query asks for them. This is why the event log services call Include
 * for Resident, and why GetModel falls back to "N/A" when Resident is null.
 */
using System.Data.Entity;

namespace SELDELOR.ZALVELIX.Entities
{
    public class ABBYContext : DbContext
    {
        /// <summary>
        /// Reads the connection string named ABBYContext from the application configuration file.
        /// If it is missing, the context cannot open a connection.
        /// </summary>
        public ABBYContext()
            : base("name=ABBYContext")
        {
            // With lazy loading off, reading a navigation property never triggers a query;
            // properties stay null unless they are loaded with Include.
            this.Configuration.LazyLoadingEnabled = false;
        }

        public DbSet<ActiveResident> ActiveResident { get; set; }
        public DbSet<Kiosk> Kiosk { get; set; }
        public DbSet<KioskTagId> KioskTagId { get; set; }
        public DbSet<Config> Config { get; set; }
        public DbSet<ConfigDetail> ConfigDetail { get; set; }
        public DbSet<Phidget> Phidget { get; set; }
        public DbSet<PhidgetType> PhidgetType { get; set; }
        public DbSet<PhidgetStyleType> PhidgetStyleType { get; set; }
        public DbSet<ResponseType> ResponseType { get; set; }
        public DbSet<ResponseTypeCategory> ResponseTypeCategory { get; set; }
        public DbSet<ActivityEventLog> ActivityEventLog { get; set; }
        public DbSet<InteractiveActivityEventLog> InteractiveActivityEventLog { get; set; }
        public DbSet<ActiveResidentEventLog> ActiveResidentEventLog { get; set; }
        public DbSet<SyncEventLog> SyncEventLog { get; set; }
        public DbSet<SyncEventLogType> SyncEventLogType { get; set; }
        public DbSet<SyncEventLogItemType> SyncEventLogItemType { get; set; }
        public DbSet<TextResource> TextResource { get; set; }
        public DbSet<TextResourceType> TextResourceType { get; set; }
        public DbSet<InteractiveActivityType> InteractiveActivityType { get; set; }
        public DbSet<PublicThumbnail> PublicThumbnail { get; set; }
        public DbSet<ResidentThumbnail> ResidentThumbnail { get; set; }
        public DbSet<MediaPathType> MediaPathType { get; set; }
        public DbSet<MediaPathTypeCategory> MediaPathTypeCategory { get; set; }
        public DbSet<ResidentMediaFile> ResidentMediaFile { get; set; }
        public DbSet<PublicMediaFile> PublicMediaFile { get; set; }
        public DbSet<Resident> Resident { get; set; }
        public DbSet<AmbientInvitation> AmbientInvitation { get; set; }
        public DbSet<User> User { get; set; }
        public DbSet<Role> Role { get; set; }
        public DbSet<UserRole> UserRole { get; set; }
    }
}
