/*
 * Renders the main page with the signed-in user's menus, found through Utility.CurrentUser, placed
 * in ViewData under the key "Menus".
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using SyraZo.Common;
using SyraZo.Entities;

namespace SyraZo.Controllers
{
    public class UserController : Controller
    {
        public ActionResult Main(User user)
        {
            List<Menu> menus = Global.GetInstance<SyraZo.IServices.IUserService>().GetMenus(Utility.CurrentUser.ID);
            ViewData.Add("Menus", menus);
            return View();
        }

    }
}
