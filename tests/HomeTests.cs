/*
 * Drives HomeController, LoginAttribute and other site controllers through hand-built HttpContexts
 * backed by the test database. Request makes a context with an in-process session and, when a user
 * id is given, a forms cookie. It also installs that context as HttpContext.Current, which Dispose
 * resets, and Attach gives the context to a controller. The tests cover the captcha sign-in,
 * password change and anonymous access. They also check that Save and Delete actions can't be
 * reached by a plain request, and that the member cache loop survives a failed round.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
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
            // Otherwise one test's context would stay current in the next.
            HttpContext.Current = null;
        }

        /// <summary>A request with a session, signed in as the given user id when one is given.</summary>
        internal static HttpContext Request(string userId = null)
        {
            // With no tables named, this only makes sure the database is started.
            Database.Clear();
            var context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            // A new 20-minute in-process session, so actions can keep values such as the captcha
            // code.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.User = new GenericPrincipal(new GenericIdentity(userId ?? ""), null);
            if (userId != null)
            {
                // A 60-minute ticket, sent as the request's forms-authentication cookie.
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

            // The image must begin with the JPEG start-of-image marker, and its four-character
            // text is kept in the session.
            var image = (FileContentResult)home.GetValidateCode();
            Assert.Equal("image/jpeg", image.ContentType);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, image.FileContents.Take(2));
            string code = (string)context.Session["ValidateCode"];
            Assert.Equal(4, code.Length);

            var wrongCode = (ViewResult)home.Login(new UserLogin { UserName = "admin", Password = "admin", ValidateCode = "0000" });
            Assert.Equal("ErrorLogin", wrongCode.ViewName);
            Assert.Equal("验证码无效", wrongCode.ViewBag.ErrorLoginMessage);
            // Each new image replaces the session's code, so the code is read again.
            home.GetValidateCode();
            code = (string)context.Session["ValidateCode"];
            var wrongPassword = (ViewResult)home.Login(new UserLogin { UserName = "admin", Password = "nimda", ValidateCode = code });
            Assert.Equal("用户名或密码无效", wrongPassword.ViewBag.ErrorLoginMessage);
            // A code is good for one try.
            Assert.Equal("验证码无效", ((ViewResult)home.Login(new UserLogin { UserName = "admin", Password = "admin", ValidateCode = code })).ViewBag.ErrorLoginMessage);

            home.GetValidateCode();
            code = (string)context.Session["ValidateCode"];
            // The name is typed as Admin against the stored admin, so the match ignores case here;
            // success redirects to /Home/Index and sets the forms cookie on the response.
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
            // Login finds the new user by the MD5 of the password given to SaveUser.
            User li = users.Login("li", Hash("old"));
            var home = Attach(new HomeController(), Request(li.ID.ToString()));

            // A wrong old password is refused; the right one replaces the password, after which
            // only the new one signs in.
            Assert.False(home.SavePassword("wrong", "new"));
            Assert.True(home.SavePassword("old", "new"));
            Assert.Null(users.Login("li", Hash("old")));
            Assert.NotNull(users.Login("li", Hash("new")));
        }

        [Fact]
        public void OnlyNoLoginActionsPassWithoutASignedInUser()
        {
            // Finds the action on the given controller type and runs LoginAttribute on it; a null
            // Result means the request passes.
            AuthorizationContext Authorize(HttpContext context, string action, Type type = null)
            {
                var controller = new ControllerContext(new HttpContextWrapper(context), new RouteData(), new HomeController());
                var descriptor = new ReflectedControllerDescriptor(type ?? typeof(HomeController)).FindAction(controller, action);
                var filter = new AuthorizationContext(controller, descriptor);
                new LoginAttribute().OnAuthorization(filter);
                return filter;
            }

            Assert.Null(Authorize(Request(), "GetValidateCode").Result);
            HttpContext anonymous = Request();
            // An anonymous Index request is refused, and its response is redirected to the sign-in
            // page.
            Assert.IsType<HttpUnauthorizedResult>(Authorize(anonymous, "Index").Result);
            Assert.Equal("/Home/Login", anonymous.Response.RedirectLocation);
            Assert.Null(Authorize(Request("1"), "Index").Result);
            Assert.IsType<HttpUnauthorizedResult>(Authorize(Request(), "GetUserInfo", typeof(MemberController)).Result);
            // NoLogin on the controller class is enough for its action to pass.
            Assert.Null(Authorize(Request(), "Page", typeof(OpenController)).Result);
        }

        [NoLogin]
        public class OpenController : Controller
        {
            public ActionResult Page()
            {
                return null;
            }
        }

        [Fact]
        public void ChangesAnswerOnlyPostAndTheCacheLoopIsNoAction()
        {
            var controller = new ControllerContext(new HttpContextWrapper(Request("1")), new RouteData(), new HomeController());
            // Every public method whose name starts with Save or Delete, on every controller in
            // the site assembly, is looked up as an action for this non-POST request; none may be
            // found.
            var changes = typeof(HomeController).Assembly.GetTypes().Where(t => typeof(Controller).IsAssignableFrom(t))
                .SelectMany(t => t.GetMethods().Where(m => m.Name.StartsWith("Save") || m.Name.StartsWith("Delete")).Select(m => new ReflectedControllerDescriptor(t).FindAction(controller, m.Name)));
            Assert.All(changes, Assert.Null);
            // Keeps the Assert.All above from passing on an empty set.
            Assert.NotEmpty(changes);
            // SelectMemeber can't be reached as an action at all, while Index can.
            Assert.Null(new ReflectedControllerDescriptor(typeof(HomeController)).FindAction(controller, "SelectMemeber"));
            Assert.NotNull(new ReflectedControllerDescriptor(typeof(HomeController)).FindAction(controller, "Index"));
        }

        [Fact]
        public void TheMemberCacheLoopOutlivesAFailedRound()
        {
            Database.Clear("tAccountCenter");
            // This serial cannot be Base64-decoded, so a round of the loop meets an error.
            Database.Execute("insert into tAccountCenter (sBarCode, sSerialID, _sSerialID) values ('B1', 'not base64', 'x')");
            Exception failure = null;
            var home = new HomeController();
            // On a background thread the loop can't hold the test process open, and any exception
            // escaping it lands in failure.
            var loop = new Thread(() => { try { home.SelectMemeber(); } catch (Exception e) { failure = e; } }) { IsBackground = true };
            loop.Start();
            // Two seconds on, nothing has escaped and the loop is still running, so the failing
            // round did not end it.
            Thread.Sleep(2000);
            Assert.Null(failure);
            Assert.True(loop.IsAlive);
        }
    }
}
