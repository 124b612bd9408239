/*
 * Registers MVC global filters, which run for every MVC action; Web API controllers do not use
 * this collection.
 */
using System.Web;
using System.Web.Mvc;
using SyraZo.Controllers;

namespace SyraZo.Center.Web
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
            //开启未登录拦截
           filters.Add(new LoginAttribute());
        }
    }
}
