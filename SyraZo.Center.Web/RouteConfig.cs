/*
 * Sets up MVC routing: .axd handler requests and favicon.ico bypass MVC. Everything else maps to
 * controller/action/id, so a bare site URL opens Home/Login and /Member/Edit/5 gives controller
 * Member, action Edit, id 5.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace SyraZo.Center.Web
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.IgnoreRoute("favicon.ico");

            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Login", id = UrlParameter.Optional }
            );
        }
    }
}
