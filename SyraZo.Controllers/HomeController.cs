/*
 * Handles sign-in with a picture code, sign-out, password change and the home page, and keeps a
 * decrypted account list in the application cache. GetValidateCode puts a four-character code in
 * the session and returns its picture as a JPEG. The login post uses up that code, checks the user
 * through the user service with an MD5 hash of the password, and on success writes an encrypted
 * forms-authentication cookie holding the user ID. The first Index call in the process starts a
 * background thread that rebuilds the account cache every three minutes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using SyraZo.Common;
using SyraZo.IServices;
using SyraZo.Models;
using System.Threading;
using SyraZo.Entities;

namespace SyraZo.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Resolved once for each controller instance; the cache thread started from Index keeps
        /// using the instance that started it.
        /// </summary>
        private IComputerService computerService = Global.GetInstance<IComputerService>();
        /// <summary>
        /// Static, so it is shared by all requests in the process: 0 until the first Index call
        /// sets it to 1, and nothing here sets it back.
        /// </summary>
        private static int accountCacheThreadStarted;
        //
        // GET: /Home/
        /// <summary>
        /// 显示登录页
        /// </summary>
        /// <returns></returns>
        [NoLogin]
        public ActionResult Login()
        {
            return View();
        }

        /// <summary>
        /// 进行登录验证
        /// </summary>
        /// <returns></returns>
        [NoLogin]
        [HttpPost]
        public ActionResult Login(UserLogin ul)
        {
            // A code is good for one try: the next needs a new picture.
            var validateCode = Session["ValidateCode"];
            Session.Remove("ValidateCode");
            // Fails when the session holds no code (expired, or never fetched) and when the typed
            // code differs in any character, case included, because the comparison is ordinal.
            if (validateCode == null || validateCode.ToString() != ul.ValidateCode)
            {
                ViewBag.ErrorLoginMessage = "验证码无效";
                return View("ErrorLogin");
            }
            var service = Global.GetInstance<IUserService>();
            // Only the hex MD5 hash of the password is passed to the service, never the plain
            // text.
            var user = service.Login(ul.UserName, FormsAuthentication.HashPasswordForStoringInConfigFile(ul.Password, "MD5"));
            // Both a null user and a user with ID 0 count as a failed login.
            if (user != null && user.ID != 0)
            {
                //登录记录在线时间 目前设置60分钟

                var expTime = DateTime.Now.AddMinutes(60.0);
                // The ticket's name is the user ID, its user data is the string "0", and it is not
                // persistent.
                var ticket = new FormsAuthenticationTicket(
                    1,
                    user.ID.ToString(),
                    DateTime.Now,
                    expTime,
                    false,
                    "0");
                string hash = FormsAuthentication.Encrypt(ticket);
                // With no Expires set, the browser drops the cookie when it closes, even if the
                // ticket's 60 minutes have not yet passed.
                var cookie = new HttpCookie(FormsAuthentication.FormsCookieName, hash);
                System.Web.HttpContext.Current.Response.Cookies.Add(cookie);
                return Redirect("/Home/Index");
            }
            else
            {
                ViewBag.ErrorLoginMessage = "用户名或密码无效";
                return View("ErrorLogin");
            }
        }

        /// <summary>
        /// NonAction keeps routing from reaching this method, which never returns and is meant to
        /// run only on the thread Index starts.
        /// </summary>
        [NonAction]
        public void SelectMemeber()
        {
            Global.GetInstance<ICommonService<AccountCenter>>();
            while (true)
            {
                try
                {
                    // Because the old entry is removed before the new list is built, readers may
                    // find no entry while a refresh is running or after one fails.
                    HttpRuntime.Cache.Remove("accountCachesyrazo");
                    List<ViewAccount> listview = new List<ViewAccount>();
                    computerService.GetAccount().ForEach(o =>
                    {
                        // Strips NUL characters that are left in the decrypted serial.
                        o.sSerialID = Aes.Decrypt(o.sSerialID).Replace("\0", "");
                        listview.Add(o);
                    });
                    HttpRuntime.Cache.Insert("accountCachesyrazo", listview);
                }
                catch (Exception ex)
                {
                    // The next round tries again.
                    LogHelper.Default.WriteInfo("会员缓存刷新失败：" + ex.Message);
                }
                // Waits 180000 ms, which is three minutes, between refreshes, whether the last one
                // worked or not.
                Thread.Sleep(180000);

            }

        }
        //
        // GET: /Home/
        public ActionResult Index()
        {
            // CompareExchange changes the flag from 0 to 1 in one step, so only a single request
            // starts the thread, even if many arrive at once.
            if (Interlocked.CompareExchange(ref accountCacheThreadStarted, 1, 0) == 0)
            {
                Thread memberCacheThread = new Thread(new ThreadStart(SelectMemeber));
                memberCacheThread.Start();
            }

            return View();
        }

        /// <summary>
        /// 退出登录，清除所有cookie.
        /// </summary>
        /// <returns></returns>
        public ActionResult LogOut()
        {
            Utility.LogOut();
            return View();
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <returns></returns>
        public ActionResult Password()
        {
            return View();
        }

        /// <summary>
        /// 获得验证码
        /// </summary>
        /// <returns></returns>
        [NoLogin]
        public ActionResult GetValidateCode()
        {
            ValidateCode vCode = new ValidateCode();
            string code = vCode.CreateValidateCode(4);
            // The same session key is read and cleared by the login post.
            Session["ValidateCode"] = code; // 验证码保存在session中
            byte[] bytes = vCode.CreateValidateGraphic(code);
            return File(bytes, @"image/jpeg");
        }

        /// <summary>
        /// 修改用户密码
        /// </summary>
        /// <param name="opassword">原密码</param>
        /// <param name="password">新密码</param>
        /// <returns></returns>
        [HttpPost]
        public bool SavePassword(string opassword, string password)
        {
            var userService = Global.GetInstance<IUserService>();
            var u = userService.FindOne(new List<Parameter>()
                                            {
                                                new Parameter()
                                                    {
                                                        Name = "ID", Operator = ConditionType.Eq, Value = Utility.CurrentUser.ID
                                                    }
                                            }, null);
            // The hashes are compared ignoring case, which matches stored hashes in either case.
            if (!string.Equals(FormsAuthentication.HashPasswordForStoringInConfigFile(opassword, "MD5"), u.MD5Password, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // New hashes are stored in lower case.
            u.MD5Password = FormsAuthentication.HashPasswordForStoringInConfigFile(password, "MD5").ToLower();
            userService.UpdateEntity(u);
            return true;
        }
    }
}
