using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Stubs.CloudApi;

namespace SELDELOR.Tests.ApiClient
{
    /// <summary>
    /// The servers the clients talk to: the Web API as host/api.sh hosts it (App.config LocalApiBaseUrl), and the cloud
    /// API stand-in, started here on App.config's ApiBaseUrl over a fresh copy of its sample data.
    /// </summary>
    public static class Hosts
    {
        public const string CloudUrl = "http://127.0.0.1:8096/";
        private static CloudApiServer _cloud;

        /// <summary>
        /// Empties the hosted API's database (/var/lib/seldelor/ABBY.db): its next request creates it anew.
        /// </summary>
        public static void ResetLocalApi() => File.Delete("/var/lib/seldelor/ABBY.db");

        /// <summary>
        /// Runs SQL on the hosted API's database, for rows no route writes (phidgets, their style types, response types).
        /// </summary>
        public static void LocalApiSql(string sql)
        {
            new SELDELOR.ZALVELIX.ApiClient.Clients.KioskLocalClient().Get(); // the API creates the database first
            var factory = System.Data.Common.DbProviderFactories.GetFactory("System.Data.SQLite");
            using (var connection = factory.CreateConnection())
            {
                connection.ConnectionString = "Data Source=/var/lib/seldelor/ABBY.db";
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Restarts the cloud stand-in over the sample data, this machine registered as kiosk 7; returns the data file.
        /// </summary>
        public static string StartCloud(Action<JObject> editSyncData = null)
        {
            var file = Path.Combine(Path.GetTempPath(), "seldelor-cloud-test.json");
            var data = JObject.Parse(File.ReadAllText(Path.Combine(TestEnvironment.RepositoryRoot, "stubs", "CloudApi", "cloud-data.json")));
            data["kiosks"][0]["machineName"] = Environment.MachineName;
            editSyncData?.Invoke((JObject)data["kiosks"][0]["sync"]);
            File.WriteAllText(file, data.ToString());
            return StartCloud(file);
        }

        /// <summary>
        /// Restarts the cloud stand-in over the data file given.
        /// </summary>
        public static string StartCloud(string file)
        {
            _cloud?.Dispose();
            _cloud = new CloudApiServer(CloudUrl, file);
            return file;
        }

        public static string CloudToken() => new SELDELOR.ZALVELIX.TokenGeneration.TokenGenerator().GetToken();
    }
}
