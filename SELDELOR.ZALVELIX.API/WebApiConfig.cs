/*
 * Sets the Web API routes and makes JSON, with camelCase names and UTC dates, the only response
 * format.
 */
using Newtonsoft.Json.Serialization;
using System.Web.Http;

namespace SELDELOR.ZALVELIX.API
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API routes
            config.MapHttpAttributeRoutes();

            // Used when no attribute route matches: for example, api/kiosk/5 goes to
            // KioskController with id 5, and api/kiosk goes there with no id.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );

            var json = config.Formatters.JsonFormatter;
            json.SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            config.Formatters.Remove(config.Formatters.XmlFormatter);
            // DateTime values are converted to UTC when written to JSON.
            json.SerializerSettings.DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Utc;
        }
    }
}
