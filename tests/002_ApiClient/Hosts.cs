using System;
using System.IO;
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
        /// Restarts the cloud stand-in over the sample data, this machine registered as kiosk 7; returns the data file.
        /// </summary>
        public static string StartCloud(Func<string, string> editData = null)
        {
            _cloud?.Dispose();
            var data = Path.Combine(Path.GetTempPath(), "seldelor-cloud-test.json");
            var text = File.ReadAllText(Path.Combine(TestEnvironment.RepositoryRoot, "stubs", "CloudApi", "cloud-data.json"))
                .Replace("\"machineName\": \"kiosk-1\"", "\"machineName\": \"" + Environment.MachineName + "\"");
            File.WriteAllText(data, editData == null ? text : editData(text));
            _cloud = new CloudApiServer(CloudUrl, data);
            return data;
        }

        public static string CloudToken() => new SELDELOR.ZALVELIX.TokenGeneration.TokenGenerator().GetToken();
    }
}
