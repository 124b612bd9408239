/*
 * Serves the settings screens: view actions render pages, while JSON endpoints read and write
 * users, roles, menus, clear-data log entries and clean-database requests. The services are
 * resolved from Global. Paged lists are sorted by ID descending, and each user or role on a page
 * gets its menus attached before serialization. Save actions treat an ID of 0 as a new record;
 * otherwise they load the existing record, overwrite its fields and update it. A clean request is
 * stored for approval only when no other request is pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using SyraZo.Common;
using SyraZo.Entities;
using SyraZo.IServices;
using System.Data;
using System.Web.Security;
using SyraZo.Models;
using Newtonsoft.Json;

namespace SyraZo.Controllers
{
    public class SettingController : Controller
    {
        #region 属性 IService
        /// <summary>
        /// Each service is resolved once per controller instance, when the controller is
        /// constructed, so every action on that instance shares these objects.
        /// </summary>
        IUserService userService = Global.GetInstance<IUserService>();
        IClearData_LOGService clearService = Global.GetInstance<IClearData_LOGService>();
        ICommonService<Menu> menuService = Global.GetInstance<ICommonService<Menu>>();
        IRoleService roleService = Global.GetInstance<IRoleService>();
        IComputerService computerService = Global.GetInstance<IComputerService>();//计算机设置
        #endregion

        #region 菜单
        public string GetAllMenus()
        {
            // Passing null for both arguments fetches every menu. Each node carries its own ID as
            // id and its parent's ID as pId, both as strings, giving a flat list linked by parent.
            var menus = menuService.Find(null, null).Select(menu => new { id = menu.ID.ToString(), pId = menu.Parent.ToString(), name = menu.Name, url = menu.URL }).ToList();
            return JsonConvert.SerializeObject(menus);
        }
        #endregion

        #region 清理数据
        /// <summary>
        /// 清库首页页面加载
        /// </summary>
        public ActionResult CleanData()
        {
            // Fills two ViewBag entries from the computer service for the view to render; no data
            // is changed here.
            var cleanData = computerService.GetCleanData();
            ViewBag.CleanCl = computerService.getClean();
            ViewBag.CleanData = cleanData;
            return View();
        }

        /// <summary>
        /// 清空数据库
        /// </summary>
        [HttpPost]
        public JsonResult CleanDB(string data)
        {

            // The payload is a JSON array of OperateDataView items. It is parsed before the try
            // block, so malformed JSON raises an exception instead of producing the "2" code.
            var cl = JsonConvert.DeserializeObject<List<OperateDataView>>(data);
            try
            {
                // Only one clean request may wait at a time: any pending count above zero answers
                // "1" and nothing is inserted.
                if (computerService.CountClean() > 0)
                {
                    return Json("1", JsonRequestBehavior.AllowGet);//"1：目前有其他申请正在等待审核，请稍后再试！";
                }
                else
                {
                    ///将请求插入到数据库
                    CleanTime time = new CleanTime();
                    // Each recognised table name copies its CreateTime into the matching CleanTime
                    // field. Names outside these five are ignored, fields with no matching item
                    // keep their default, and a repeated name leaves the last item's time. For
                    // example, items for tCashBook and tHandOver set only DtMoneyTime and
                    // DtHandTime.
                    foreach (var item in cl)
                    { 
                        if (item.TableName == "tCashBook")
                        {
                            time.DtMoneyTime = item.CreateTime;
                        }
                        if (item.TableName == "tAccountLog")
                        {
                            time.DtAccounttime =item.CreateTime;
                        }
                        if (item.TableName == "tComputerLog")
                        {
                            time.DtLoginTime= item.CreateTime;
                        }
                        if (item.TableName == "tHandOver")
                        {
                            time.DtHandTime = item.CreateTime;
                        }
                        if (item.TableName == "tAccountCenter")
                        {
                            time.DtMemberTime = item.CreateTime;
                        }
                    }
                    // The request is stored, not carried out here; the client gets "0" to report a
                    // successful submission.
                    computerService.InsertClean(time);
                    return Json("0", JsonRequestBehavior.AllowGet);//0：审核请求提交成功，请等待审核！
                }
            }
            catch (Exception)
            {
                // Any failure while counting or inserting is reported only as code "2", and the
                // exception itself is discarded.
                return Json("2", JsonRequestBehavior.AllowGet);//出现了异常
            }
        }
        #endregion

        #region 页面
        /// <summary>
        /// This action and the User, ClearData_LOG, Menu and Role actions only render their views,
        /// with no model.
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }
        #endregion

            public ActionResult User()
        {
            return View();
        }

        public ActionResult ClearData_LOG()
        {
            return View();
        }

        public ActionResult Menu()
        {
            return View();
        }
        #region 用户信息
        public JsonResult FindPaginationForUser(int pageIndex, int pageSize)
        {
            // Fetches one unfiltered page, newest IDs first, then makes one GetMenus call per
            // user, so a page of 20 users costs 20 extra lookups.
            Pagination<User> page = userService.FindPagination(pageIndex, pageSize, null,
                new List<SortOrder> { new SortOrder { Name = "ID", Descending = true } });
            var menus = menuService.Find(null, null);

            // The guard skips the loop when the page has no data and returns the page object as it
            // came.
            if (page.Data != null && page.Data.Count > 0)
            {
                foreach (User item in page.Data)
                {
                    item.Entities=userService.GetMenus(item.ID);
                }
            }
            return Json(page, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region 清库日志查询
        /// <summary>
        /// 清库日志查询
        /// </summary>
        public JsonResult FindPaginationForClearLog(int pageIndex, int pageSize)
        {
            // Uses the same paging and ID-descending order as the user list, but entries are
            // returned without any menus attached.
            Pagination<TClearData_LOG> page = clearService.FindPagination(pageIndex, pageSize, null,
                new List<SortOrder> { new SortOrder { Name = "ID", Descending = true } });
            var menus = menuService.Find(null, null);
           
            return Json(page, JsonRequestBehavior.AllowGet);
        }
        #endregion

        public JsonResult GetUserInfo(int id)
        {
            // Returns JSON null when no user has this ID; otherwise returns the user with its
            // menus attached from GetMenus.
            User user = userService.FindOne(new List<Parameter> { 
                new Parameter { Name = "ID", Operator = ConditionType.Equals, Value = id } }, null);
            if (user == null)
            {
                return Json(null, JsonRequestBehavior.AllowGet);
            }
            user.Entities = userService.GetMenus(id);
            return Json(user, JsonRequestBehavior.AllowGet);
        }

        #region 保存用户
        [HttpPost]
        public bool SaveUser(ViewUser vu)
        {
            // An ID of 0 marks a new user. Any other value must match a stored user, or the method
            // returns false without saving.
            if (vu.ID == 0)
            {
                // The password is stored as a lowercase hex MD5 hash from FormsAuthentication. An
                // empty card number is stored as null, not as an empty string.
                User user = new User
                {
                    Name = vu.Name,
                    MD5Password = FormsAuthentication.HashPasswordForStoringInConfigFile(vu.Password, "MD5").ToLower(),
                    SerialID = string.IsNullOrEmpty(vu.Card) ? null : vu.Card,
                    Role = vu.Role,
                    Menus = vu.Menu
                };
                userService.InsertEntity(user);
            }
            else
            {
                User user = userService.FindOne(new List<Parameter> {
                    new Parameter { Name = "ID", Operator = ConditionType.Equals, Value = vu.ID } }, null);
                if (user == null)
                {
                    return false;
                }
                user.Name = vu.Name;
                user.SerialID = string.IsNullOrEmpty(vu.Card) ? null : vu.Card;
                user.Role = vu.Role;
                user.Menus = vu.Menu;
                // A blank password on edit keeps the existing hash, so the other fields can change
                // without resetting the password.
                if (!string.IsNullOrEmpty(vu.Password))
                {
                    user.MD5Password = FormsAuthentication.HashPasswordForStoringInConfigFile(vu.Password, "MD5").ToLower();
                }
                userService.UpdateEntity(user);
            }
            // True covers both insert and update; the only false result is a missing user on
            // update.
            return true;
        }
        #endregion
        [HttpPost]
        public bool DeleteUser(int id)
        {
            // Looks the user up by ID and passes the result to DeleteEntity; the response is true
            // whatever the lookup returned.
            User user = userService.FindOne(new List<Parameter> {
                    new Parameter { Name = "ID", Operator = ConditionType.Equals, Value = id } }, null);
            userService.DeleteEntity(user);
            return true;
        }

        #region 角色信息
        /// <summary>
        /// 初始化角色
        /// </summary>
        public ActionResult Role()
        {
            return View();
        }

        public JsonResult FindPaginationForRole(int pageIndex, int pageSize)
        {
            // Roles are paged like users, newest ID first, and each role on the page gets its
            // menus through one GetMenus call.
            Pagination<Role> page = roleService.FindPagination(pageIndex, pageSize, null,
                new List<SortOrder> { new SortOrder { Name = "ID", Descending = true } });
            var menus = menuService.Find(null, null);
          
            if (page.Data != null && page.Data.Count > 0)
            {
                foreach (Role item in page.Data)
                {
                    item.Entities = roleService.GetMenus(item.ID);
                }
            }

            return Json(page, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 获取某个角色
        /// </summary>
        public JsonResult GetRoleInfo(int id)
        {
            // Loads the role by ID and attaches its menus before returning it as JSON.
            Role role = roleService.FindOne(new List<Parameter> { 
                new Parameter { Name = "ID", Operator = ConditionType.Equals, Value = id } }, null);
            role.Entities = roleService.GetMenus(id);
            return Json(role, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// 删除角色
        /// </summary>
        [HttpPost]
        public bool DeleteRole(int id)
        {
            Role role = roleService.FindOne(new List<Parameter> {
                    new Parameter { Name = "ID", Operator = ConditionType.Equals, Value = id } }, null);
            roleService.DeleteEntity(role);
            return true;
        }

        #endregion
        #region 保存角色
        /// <summary>
        /// 保存提交的角色
        /// </summary>
        [HttpPost]
        public bool SaveRole(ViewRole vr)
        {
            // ID 0 creates a role; any other ID loads the stored role and overwrites its name,
            // group code and rights. The submitted Menu selection is what ends up in sRights.
            if (vr.ID == 0)
            {
                Role role = new Role
                {
                    Name = vr.Name,
                    GroupCode = vr.GroupCode,
                    sRights = vr.Menu
                };
                roleService.InsertEntity(role);
            }
            else
            {
                Role role = roleService.FindOne(new List<Parameter> {
                    new Parameter { Name = "ID", Operator = ConditionType.Equals, Value = vr.ID } }, null);
                role.Name = vr.Name;
                role.GroupCode = vr.GroupCode;
                role.sRights = vr.Menu;
                roleService.UpdateEntity(role);
            }
            return true;
        }
        #endregion
    }
}
