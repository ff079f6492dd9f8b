/*
 * At startup, sets up routes and JSON formatting, then installs the Unity resolver.
 */
using System.Web;
using System.Web.Http;

namespace SELDELOR.ZALVELIX.API
{
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
            UnityConfig.RegisterComponents();
        }
    }
}
