/*
 * Maps Web API URLs of the form api/{controller}/{id} with an optional id. With no action segment,
 * the HTTP method chooses the action, so GET api/Values/3 reaches a Get action with id 3.
 */
using System.Web;
using System.Web.Http;

namespace SyraZo.Center.Web
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
