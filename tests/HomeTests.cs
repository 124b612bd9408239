using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using System.Web.SessionState;
using SyraZo.Common;
using SyraZo.Controllers;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Models;
using Xunit;

namespace SyraZo.Tests
{
    [Collection("database")]
    public class HomeTests : IDisposable
    {
        public void Dispose()
        {
            HttpContext.Current = null;
        }

        /// <summary>A request with a session, signed in as the given user id when one is given.</summary>
        private static HttpContext Request(string userId = null)
        {
            Database.Clear();
            var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.User = new GenericPrincipal(new GenericIdentity(userId ?? ""), null);
            if (userId != null)
            {
                context.Request.Cookies.Add(new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(new FormsAuthenticationTicket(userId, false, 60))));
            }
            HttpContext.Current = context;
            return context;
        }

        private static T Attach<T>(T controller, HttpContext context) where T : Controller
        {
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(context), new RouteData(), controller);
            return controller;
        }

        private static string Hash(string password)
        {
            return FormsAuthentication.HashPasswordForStoringInConfigFile(password, "MD5");
        }

        [Fact]
        public void SignInNeedsTheCaptchaOfTheSessionAndTheRightPassword()
        {
            Database.Clear("tUser");
            Global.GetInstance<IUserService>().InsertEntity(new User { Name = "admin", MD5Password = Hash("admin").ToLower() });
            HttpContext context = Request();
            var home = Attach(new HomeController(), context);

            var image = (FileContentResult)home.GetValidateCode();
            Assert.Equal("image/jpeg", image.ContentType);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, image.FileContents.Take(2));
            string code = (string)context.Session["ValidateCode"];
            Assert.Equal(4, code.Length);

            var wrongCode = (ViewResult)home.Login(new UserLogin { UserName = "admin", Password = "admin", ValidateCode = "0000" });
            Assert.Equal("ErrorLogin", wrongCode.ViewName);
            Assert.Equal("验证码无效", wrongCode.ViewBag.ErrorLoginMessage);
            var wrongPassword = (ViewResult)home.Login(new UserLogin { UserName = "admin", Password = "nimda", ValidateCode = code });
            Assert.Equal("用户名或密码无效", wrongPassword.ViewBag.ErrorLoginMessage);

            var signedIn = (RedirectResult)home.Login(new UserLogin { UserName = "Admin", Password = "admin", ValidateCode = code });
            Assert.Equal("/Home/Index", signedIn.Url);
            Assert.NotEmpty(context.Response.Cookies[FormsAuthentication.FormsCookieName].Value);
        }

        [Fact]
        public void AUserMadeOnTheUserPageCanChangeThePassword()
        {
            Database.Clear("tUser");
            Assert.True(new SettingController().SaveUser(new ViewUser { Name = "li", Password = "old", Menu = "[1]" }));
            var users = Global.GetInstance<IUserService>();
            User li = users.Login("li", Hash("old"));
            var home = Attach(new HomeController(), Request(li.ID.ToString()));

            Assert.False(home.SavePassword("wrong", "new"));
            Assert.True(home.SavePassword("old", "new"));
            Assert.Null(users.Login("li", Hash("old")));
            Assert.NotNull(users.Login("li", Hash("new")));
        }

        [Fact]
        public void OnlyNoLoginActionsPassWithoutASignedInUser()
        {
            AuthorizationContext Authorize(HttpContext context, string action)
            {
                var controller = new ControllerContext(new HttpContextWrapper(context), new RouteData(), new HomeController());
                var descriptor = new ReflectedControllerDescriptor(typeof(HomeController)).FindAction(controller, action);
                var filter = new AuthorizationContext(controller, descriptor);
                new LoginAttribute().OnAuthorization(filter);
                return filter;
            }

            Assert.Null(Authorize(Request(), "GetValidateCode").Result);
            HttpContext anonymous = Request();
            Assert.IsType<HttpUnauthorizedResult>(Authorize(anonymous, "Index").Result);
            Assert.Equal("/Home/Login", anonymous.Response.RedirectLocation);
            Assert.Null(Authorize(Request("1"), "Index").Result);
        }
    }
}
