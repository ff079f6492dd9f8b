using System;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELDELOR.ZALVELIX.API;

namespace SELDELOR.Tests.Api
{
    /// <summary>
    /// The Web API joined as WebApiApplication.Application_Start joins it (WebApiConfig's routes and JSON, then
    /// UnityConfig's container as the resolver), served in memory over the tests' database. The configuration is
    /// not the ASP.NET-hosted one: that would start System.Web's config system in the test process.
    /// </summary>
    public static class LocalApi
    {
        private static readonly Lazy<HttpClient> Client = new Lazy<HttpClient>(() =>
        {
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            UnityConfig.RegisterComponents();
            config.DependencyResolver = GlobalConfiguration.Configuration.DependencyResolver;
            config.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always;
            config.EnsureInitialized();
            return new HttpClient(new HttpServer(config)) { BaseAddress = new Uri("http://localhost/") };
        });

        public static JToken Get(string url) => Send(HttpMethod.Get, url);

        /// <summary>
        /// A service as the program's Unity container builds it.
        /// </summary>
        public static T Resolve<T>()
        {
            _ = Client.Value;
            return (T)GlobalConfiguration.Configuration.DependencyResolver.GetService(typeof(T));
        }

        public static HttpResponseMessage Raw(string url) => Client.Value.GetAsync(url).Result;

        public static JToken Send(HttpMethod method, string url, object body = null)
        {
            var request = new HttpRequestMessage(method, url);
            if (body != null)
                request.Content = new StringContent(body as string ?? JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = Client.Value.SendAsync(request).Result;
            var text = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"{method} {url}: {(int)response.StatusCode} {text}");
            return JToken.Parse(text.Length == 0 ? "null" : text);
        }
    }
}

namespace SELDELOR.Tests.Api
{
    using SELDELOR.ZALVELIX.Entities;

    /// <summary>
    /// Rows that no route creates (phidgets, style types, response types), written straight into the tests' database.
    /// </summary>
    public static class Seed
    {
        public static void ResponseTypeAndPhidget()
        {
            using (var context = new ABBYContext())
            {
                context.ResponseType.Add(new ResponseType { Description = "Music", ResponseTypeCategoryId = 2, InteractiveActivityTypeId = 1, IsRandom = true });
                context.Phidget.Add(new Phidget { Description = "Button 1", PhidgetType = new PhidgetType { Description = "Button" } });
                context.PhidgetStyleType.Add(new PhidgetStyleType { Description = "Momentary", IsIncremental = false });
                context.SaveChanges();
            }
        }
    }
}
