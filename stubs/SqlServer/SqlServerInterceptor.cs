// Stand-in for SQL Server (not the real thing): registered as an EF6 interceptor in a program's config, it lets the
// program's DbContext run on SQLite. On the first command of each connection to a database that has no tables yet it
// runs the schema script embedded beside the context (a resource named *Schema.sql), and it adapts the two T-SQL forms the given SQL
// uses: SET IDENTITY_INSERT <table> ON|OFF (SQLite always accepts explicit ids) and the dbo. schema prefix.
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Stubs.SqlServer
{
    public class SqlServerInterceptor : IDbCommandInterceptor
    {
        private static readonly ConditionalWeakTable<DbConnection, object> CheckedConnections = new ConditionalWeakTable<DbConnection, object>();
        private static readonly Regex IdentityInsert = new Regex(@"SET\s+IDENTITY_INSERT\s+\S+\s+(ON|OFF)\s*;?", RegexOptions.IgnoreCase);
        private static readonly Regex DboPrefix = new Regex(@"\[?dbo\]?\.", RegexOptions.IgnoreCase);

        public void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext) => Prepare(command, interceptionContext);
        public void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext) => Prepare(command, interceptionContext);
        public void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext) => Prepare(command, interceptionContext);
        public void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> interceptionContext) { }
        public void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext) { }
        public void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> interceptionContext) { }

        private static void Prepare(DbCommand command, DbCommandInterceptionContext interceptionContext)
        {
            // EF's own history context runs first; only a context whose assembly ships the schema counts.
            var entities = interceptionContext.DbContexts.Select(c => c.GetType().Assembly)
                .FirstOrDefault(a => a.GetManifestResourceNames().Any(n => n.EndsWith("Schema.sql")));
            if (entities != null && command.Connection != null && !CheckedConnections.TryGetValue(command.Connection, out _))
            {
                CheckedConnections.Add(command.Connection, null);
                CreateTablesWhenEmpty(command.Connection, entities);
            }

            command.CommandText = DboPrefix.Replace(IdentityInsert.Replace(command.CommandText, string.Empty), string.Empty);
        }

        private static void CreateTablesWhenEmpty(DbConnection connection, System.Reflection.Assembly entities)
        {
            using (var count = connection.CreateCommand())
            {
                count.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table'";
                if (System.Convert.ToInt64(count.ExecuteScalar()) > 0) return;
            }

            var resource = entities.GetManifestResourceNames().First(n => n.EndsWith("Schema.sql"));
            using (var reader = new StreamReader(entities.GetManifestResourceStream(resource)))
            using (var create = connection.CreateCommand())
            {
                create.CommandText = reader.ReadToEnd();
                create.ExecuteNonQuery();
            }
        }
    }
}
