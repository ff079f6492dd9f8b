// Stand-in for the cloud admin API and its Auth0 token endpoint (not the real thing). It serves, on the address it is
// given, the operations the kiosk's KioskClient, SyncClient and TokenGenerator call, answering from a JSON data file
// that it reads at start and writes back after every change (see cloud-data.json for its shape). A token is issued
// only for the data file's client credentials and kept in the file (issuedTokens); every other operation needs one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.CloudApi
{
    public class CloudApiServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _dataFile;
        private JObject _data;

        public CloudApiServer(string prefix, string dataFile)
        {
            _dataFile = dataFile;
            _data = JObject.Parse(File.ReadAllText(dataFile));
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            _listener.BeginGetContext(Handle, null);
        }

        public void Dispose() => _listener.Close();

        private void Handle(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(Handle, null);
            }
            catch (Exception)
            {
                return; // closed
            }

            int status;
            object answer;
            try
            {
                lock (_data)
                    (status, answer) = Answer(context.Request);
            }
            catch (Exception ex)
            {
                (status, answer) = (500, new { errorMessage = ex.Message });
            }
            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private (int, object) Answer(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath.Trim('/');
            var method = request.HttpMethod;
            // The request path must be exactly /token and its body is read only as JSON; Auth0
            // serves /oauth/token and also takes form-encoded bodies.
            if (method == "POST" && path == "token")
                return IssueToken(JObject.Parse(new StreamReader(request.InputStream).ReadToEnd()));

            var authorization = request.Headers["Authorization"] ?? string.Empty;
            if (!authorization.StartsWith("Bearer ") || _data["issuedTokens"]?.Any(t => (string)t == authorization.Substring("Bearer ".Length)) != true)
                return (401, new { errorMessage = "A valid access token is required." });

            Match m;
            if (method == "GET" && (m = Regex.Match(path, @"^kiosks/machine/([^/]+)$")).Success)
            {
                var kiosk = Kiosks().FirstOrDefault(k => string.Equals((string)k["machineName"], Uri.UnescapeDataString(m.Groups[1].Value), StringComparison.OrdinalIgnoreCase));
                return (200, kiosk == null
                    ? new { kiosk = (object)null, errorMessage = "No kiosk is registered for machine " + Uri.UnescapeDataString(m.Groups[1].Value) }
                    : new { kiosk = (object)new { id = (int)kiosk["id"] }, errorMessage = (string)null });
            }
            if ((m = Regex.Match(path, @"^kiosks/(\d+)/(mediasyncdate|updatelevels|updatelevel/(\d+)|activitylevel/(\d+))$")).Success)
            {
                var kiosk = Kiosk(m.Groups[1].Value);
                if (kiosk == null) return (404, new { errorMessage = "Unknown kiosk " + m.Groups[1].Value });
                var operation = m.Groups[2].Value;
                if (method == "PUT" && operation == "mediasyncdate")
                    return Saved(kiosk["mediaSyncDate"] = DateTime.UtcNow.ToString("o"));
                if (method == "GET" && operation == "updatelevels")
                {
                    var version = request.QueryString["phidgetVersion"];
                    return (200, new
                    {
                        updateLevels = Pending(kiosk["updateLevels"]?[version], kiosk["installedUpdateLevels"]),
                        activityLevels = Pending(kiosk["activityLevels"], kiosk["installedActivityLevels"]),
                        errorSeverity = (int?)null,
                        errorMessage = (string)null
                    });
                }
                if (method == "PUT" && m.Groups[3].Success)
                    return Saved(Installed(kiosk, "installedUpdateLevels", m.Groups[3].Value));
                if (method == "PUT" && m.Groups[4].Success)
                    return Saved(Installed(kiosk, "installedActivityLevels", m.Groups[4].Value));
            }
            if (method == "GET" && (m = Regex.Match(path, @"^sync/residents/(\d+)$")).Success)
                return (200, new { pictureBase64 = (string)_data["residentPictures"]?[m.Groups[1].Value] });
            if ((m = Regex.Match(path, @"^sync/(\d+)(/status|/status/reset)?$")).Success)
            {
                var kiosk = Kiosk(m.Groups[1].Value);
                if (kiosk == null) return (404, new { errorMessage = "Unknown kiosk " + m.Groups[1].Value });
                if (method == "GET" && !m.Groups[2].Success)
                    return (200, kiosk["sync"]);
                if (method == "GET" && m.Groups[2].Value == "/status")
                    return (200, new { isModified = (bool?)kiosk["isModified"] ?? false, errorSeverity = (int?)null, errorMessage = (string)null });
                if (method == "PUT" && m.Groups[2].Value == "/status/reset")
                {
                    kiosk["isModified"] = false;
                    Saved(null);
                    return (200, new { isModified = false, errorSeverity = (int?)null, errorMessage = (string)null });
                }
            }
            return (404, new { errorMessage = $"No operation {method} /{path}" });
        }

        private (int, object) IssueToken(JObject credentials)
        {
            var client = _data["client"];
            if ((string)credentials["grant_type"] != "client_credentials" || (string)credentials["client_id"] != (string)client["clientId"]
                || (string)credentials["client_secret"] != (string)client["clientSecret"] || (string)credentials["audience"] != (string)client["audience"])
                return (401, new { error = "access_denied", error_description = "Unauthorized" });
            // A random hex string rather than the JWT Auth0 issues for an audience, and it never
            // lapses here: it stays valid as long as it is in the data file.
            var token = Guid.NewGuid().ToString("N");
            if (_data["issuedTokens"] == null) _data["issuedTokens"] = new JArray();
            ((JArray)_data["issuedTokens"]).Add(token);
            Saved(null);
            // expires_in goes out as a string here; Auth0 sends it as a number.
            return (200, new { access_token = token, expires_in = ((int)client["tokenLifetimeSeconds"]).ToString(), token_type = "Bearer" });
        }

        private IEnumerable<JToken> Kiosks() => _data["kiosks"];

        private JToken Kiosk(string id) => Kiosks().FirstOrDefault(k => (string)k["id"] == id);

        private static short[] Pending(JToken levels, JToken installed)
        {
            var done = installed?.Select(l => (short)l).ToArray() ?? new short[0];
            return levels?.Select(l => (short)l).Where(l => !done.Contains(l)).ToArray() ?? new short[0];
        }

        private static JToken Installed(JToken kiosk, string list, string level)
        {
            if (kiosk[list] == null) kiosk[list] = new JArray();
            ((JArray)kiosk[list]).Add(short.Parse(level));
            return null;
        }

        private (int, object) Saved(JToken _)
        {
            File.WriteAllText(_dataFile, _data.ToString());
            return (200, null);
        }
    }
}
