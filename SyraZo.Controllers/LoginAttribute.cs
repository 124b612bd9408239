using System;
using System.Web;
using System.Web.Mvc;

namespace SyraZo.Controllers
{
    /// <summary>
    /// Requires a signed-in user unless the action or controller carries NoLoginAttribute.
    /// </summary>
    public class LoginAttribute : AuthorizeAttribute
    {
        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            if (httpContext == null)
            {
                throw new ArgumentNullException("HttpContext");
            }
            if (!httpContext.User.Identity.IsAuthenticated)
            {               
                // Sends the redirect to the forms login page directly; returning false then also
                // leads the base class to set an unauthorized result.
                httpContext.Response.Redirect(System.Web.Security.FormsAuthentication.LoginUrl);
                return false;
            }
            return true;
        }

        public override void OnAuthorization(AuthorizationContext filterContext)
        {
            // Passing true also finds NoLoginAttribute inherited from base types, and such actions,
            // or every action of such a controller, skip the check entirely.
            if (!filterContext.ActionDescriptor.IsDefined(typeof(NoLoginAttribute), true)
                && !filterContext.ActionDescriptor.ControllerDescriptor.IsDefined(typeof(NoLoginAttribute), true))
            {
                base.OnAuthorization(filterContext);
            }
        }        
    }
}
