using System;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using SyraZo.Common;

namespace SyraZo.Center.Web
{
    /// <summary>
    /// Every controller this factory creates is passed through Global.GetDynamicProxy, and the
    /// result of that call is what MVC receives.
    /// </summary>
    public class UnityControllerFactory : DefaultControllerFactory
    {
        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {
            // No controller matched the route: the base factory answers it with a 404 before the
            // proxy sees a null type.
            if(controllerType == null)
            {
                return base.GetControllerInstance(requestContext, controllerType);
            }
            IController controller = base.GetControllerInstance(requestContext, controllerType);

            return Global.GetDynamicProxy(controller);
        }
    }
}
