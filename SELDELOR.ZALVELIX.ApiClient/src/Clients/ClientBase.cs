using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using System.Text;
using Newtonsoft.Json;

namespace SELDELOR.ZALVELIX.ApiClient.Clients
{
    /// <summary>
    /// JSON over HTTP to an API. The no-argument clients call this kiosk's own Web API at the appSetting
    /// LocalApiBaseUrl; the cloud clients get the cloud API's base address and an access token, sent as a bearer token.
    /// A refused token surfaces as a SecurityException, any other failure as an exception whose message says
    /// "Check inner details", the cause being its InnerException.
    /// </summary>
    public abstract class ClientBase
    {
        private static readonly HttpClient Http = new HttpClient();
        private static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        private readonly string _baseUrl;
        private readonly string _accessToken;

        protected ClientBase() : this(ConfigurationManager.AppSettings["LocalApiBaseUrl"], null)
        {
        }

        protected ClientBase(string baseUrl, string accessToken)
        {
            _baseUrl = (baseUrl ?? string.Empty).TrimEnd('/') + "/";
            _accessToken = accessToken;
        }

        protected T Get<T>(string route) => Send<T>(HttpMethod.Get, route);

        protected T Send<T>(HttpMethod method, string route, object body = null)
        {
            string text;
            try
            {
                var request = new HttpRequestMessage(method, _baseUrl + route);
                if (_accessToken != null)
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
                if (body != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                using (var response = Http.SendAsync(request).Result)
                {
                    text = response.Content.ReadAsStringAsync().Result;
                    if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
                        throw new SecurityException($"{method} {route} was refused. Check inner details", new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}: {text}"));
                    if (!response.IsSuccessStatusCode)
                        throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}: {text}");
                }
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"{method} {route} failed. Check inner details", (ex as AggregateException)?.InnerException ?? ex);
            }
            return JsonConvert.DeserializeObject<T>(text, ReadSettings);
        }

        /// <summary>
        /// A local write: null when it went through, else the error the API answered or the failure's cause.
        /// </summary>
        protected string Write(HttpMethod method, string route, object body = null)
        {
            try
            {
                return Send<string>(method, route, body);
            }
            catch (ApplicationException ex)
            {
                return ex.InnerException?.Message ?? ex.Message;
            }
        }

        /// <summary>
        /// A local post that answers the new record's id: true with that id, else false and -1.
        /// </summary>
        protected bool WriteNew(string route, object body, out int newId)
        {
            newId = int.TryParse(Write(HttpMethod.Post, route, body), out var id) ? id : -1;
            return newId > 0;
        }
    }
}
