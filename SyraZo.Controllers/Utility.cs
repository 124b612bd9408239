/*
 * Static helpers that resolve the signed-in user from the forms-authentication identity, sign the
 * user out, and turn area codes into readable names. Reading CurrentUser can end the request with
 * a redirect to the login page when the identity is unauthenticated, cannot be parsed, or points
 * to no stored user. Area records are kept in the default MemoryCache for thirty minutes and read
 * by GetFullZoneName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using SyraZo.Common;
using SyraZo.Entities;
using SyraZo.IServices;
using System.Runtime.Caching;

namespace SyraZo.Controllers
{
    public static class Utility
    {
        #region current user
        public static User CurrentUser
        {
            get
            {
                // Response.Redirect with only a URL ends the response, so the code below runs only
                // for authenticated requests; the later redirects work the same way.
                if (!HttpContext.Current.User.Identity.IsAuthenticated)
                {
                    HttpContext.Current.Response.Redirect(FormsAuthentication.LoginUrl);
                }
                string loginName = HttpContext.Current.User.Identity.Name;
                int userid = 0;
                // The identity name is either a bare ID such as "42" or a semicolon-separated
                // value whose second part is the ID, so "admin;42" also yields 42. Checking for
                // ';' first means Split always returns at least two parts before index 1 is read.
                if (!int.TryParse(loginName, out userid))
                {
                    if (loginName.IndexOf(';') == -1 || !int.TryParse(loginName.Split(';')[1], out userid))
                    {
                        HttpContext.Current.Response.Redirect(FormsAuthentication.LoginUrl);
                    }
                }
                User user = Global.GetInstance<IUserService>().FindOne(new List<Parameter> {
                    new Parameter { Name = "ID", Operator = ConditionType.Equals, Value = userid } }, null);
                // An ID with no stored user signs the caller out and redirects to login with a
                // message parameter, joined with '?' or '&' depending on whether the login URL
                // already has a query.
                if (user == null)
                {
                    string url = FormsAuthentication.LoginUrl;
                    if (url.IndexOf("?") == -1)
                    {
                        url += "?message=";
                    }
                    else
                    {
                        url += "&message=";
                    }
                    url += "用户不存在";
                    Utility.LogOut();
                    HttpContext.Current.Response.Redirect(url);
                }
                var authCookie = HttpContext.Current.Request.Cookies[FormsAuthentication.FormsCookieName];
                if (!string.IsNullOrEmpty(authCookie.Value))
                {
                    FormsAuthentication.Decrypt(authCookie.Value);
                }
                return user;
            }
        }
        #endregion

        #region log out
        public static void LogOut()
        {
            // Only authenticated requests are touched: the forms cookie is removed from the
            // request and response collections before SignOut runs.
            if (HttpContext.Current.User.Identity.IsAuthenticated)
            {
                if (HttpContext.Current.Request.Cookies[FormsAuthentication.FormsCookieName] != null)
                {
                    HttpContext.Current.Request.Cookies.Remove(FormsAuthentication.FormsCookieName);
                }
                if (HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName] != null)
                {
                    HttpContext.Current.Response.Cookies.Remove(FormsAuthentication.FormsCookieName);
                }
                if (HttpContext.Current.Request.Cookies[FormsAuthentication.FormsCookieName] != null)
                {
                    HttpContext.Current.Request.Cookies.Remove(FormsAuthentication.FormsCookieName);
                }
                FormsAuthentication.SignOut();
            }
        }
        #endregion

        #region 记录区域的缓存信息
        private static MemoryCache cache = MemoryCache.Default;

        public static List<Area> Areas
        {
            get
            {

                // On a miss, every area is loaded and cached under "data.areas" with an absolute
                // expiry thirty minutes ahead; after that, the next read reloads the list.
                var areas = cache["data.areas"] as List<Area>;
                if (areas == null)
                {
                    areas = Global.GetInstance<ICommonService<Area>>().Find(null, null);
                    cache.Add("data.areas", areas, DateTimeOffset.Now.AddMinutes(30));
                }
                return areas;
            }
        }

        /// <summary>
        /// Returns zoneCode unchanged whenever the area list is empty, the code is null or empty,
        /// or a needed level is not found.
        /// </summary>
        public static string GetFullZoneName(string zoneCode)
        {
            if (Areas == null || Areas.Count == 0)
            {
                return zoneCode;
            }
            else
            {
                if (!string.IsNullOrEmpty(zoneCode))
                {
                    // The code is read in two-character pairs. The first pair plus "0000" is the
                    // province ID, and the first two pairs plus "00" the city ID, so "110105"
                    // gives "110000" and "110100". A non-empty code needs at least four characters
                    // once it reaches the city step.
                    var pid = zoneCode[0].ToString() + zoneCode[1] + "0000";
                    var provinceArea = Areas.Where(p => p.ID == pid).FirstOrDefault();
                    // A code ending in "0000" is treated as a province and yields only the
                    // province name.
                    if (zoneCode.Substring(2) == "0000")
                    {
                        if (provinceArea != null)
                            return provinceArea.Name;
                        else
                            return zoneCode;
                    }
                    else
                    {
                        var cid = zoneCode[0].ToString() + zoneCode[1] + zoneCode[2] + zoneCode[3] + "00";
                        var cityArea = Areas.Where(p => p.ID == cid).FirstOrDefault();
                        // A code ending in "00" is treated as a city and yields "Province-City",
                        // or just the city name when both records share a name.
                        if (zoneCode.Substring(4) == "00")
                        {
                            if (provinceArea != null && cityArea != null)
                            {
                                if (provinceArea.Name == cityArea.Name)
                                    return cityArea.Name;
                                else
                                    return string.Format("{0}-{1}", provinceArea.Name, cityArea.Name);
                            }
                            else
                            {
                                return zoneCode;
                            }
                        }
                        else
                        {
                            // Any other code is a zone: "110105" becomes "Province-City-Zone",
                            // shortened to "City-Zone" when province and city share a name.
                            var zoneArea = Areas.Where(p => p.ID == zoneCode).FirstOrDefault();
                            if (provinceArea != null && cityArea != null && zoneArea != null)
                            {
                                if (provinceArea.Name == cityArea.Name)
                                    return string.Format("{0}-{1}", cityArea.Name, zoneArea.Name);
                                else
                                    return string.Format("{0}-{1}-{2}", provinceArea.Name, cityArea.Name, zoneArea.Name);
                            }
                            else
                            {
                                return zoneCode;
                            }
                        }
                    }
                }
                else
                    return zoneCode;
            }
        }
        #endregion
    }
}
