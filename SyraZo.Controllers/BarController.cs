/*
 * Serves the admin pages and their AJAX endpoints for stores (BarInfo), store groups, member level
 * schemes with their level details, and the area and group trees used to browse stores. Each
 * action builds a list of Parameter conditions and SortOrder entries, hands it to one of the
 * service fields, then returns a view, JSON, a bool or a hand-built tree string. Saves follow one
 * pattern: a zero ID inserts the posted object, and any other ID reloads the stored entity, copies
 * selected fields onto it and updates it. Store saves and deletes also pass the store code to the
 * computer service after the database write.
 */
using SyraZo.Common;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace SyraZo.Controllers
{
    public class BarController : Controller
    {
        /// <summary>
        /// Each service is resolved through Global.GetInstance when the controller is constructed,
        /// so every controller instance holds its own references; the tree search actions further
        /// down resolve IBarInfoService again instead of using this field.
        /// </summary>
        private IBarInfoService service = Global.GetInstance<IBarInfoService>();
        private ICommonService<BarGroup> groupService = Global.GetInstance<ICommonService<BarGroup>>();
        private ICommonService<LevelScheme> schemeService = Global.GetInstance<ICommonService<LevelScheme>>();
        private ICommonService<LevelDetail> detailService = Global.GetInstance<ICommonService<LevelDetail>>();
        private ICommonService<AccountCenter> accountService = Global.GetInstance<ICommonService<AccountCenter>>();

        /// <summary>
        /// Used only by the store save and delete actions, to pass the store code on after the
        /// database change.
        /// </summary>
        private IComputerService computerService = Global.GetInstance<IComputerService>();

        public ActionResult Index()
        {
            return View();
        }

        #region 门店信息

        /// <summary>
        /// Passes the group code to the view through ViewBag without filtering anything itself.
        /// </summary>
        public ActionResult Admin(string group)
        {
            ViewBag.GroupCode = group;
            return View();
        }

        [HttpPost]
        public bool DeleteBar(int id, string code)
        {
            // Deletes by ID, but the follow-up call uses the separately posted code, so the client
            // must send the code that belongs to the same store.
            this.service.DeleteEntity(new List<Parameter>() { 
                new Parameter(){Name = "ID", Operator = ConditionType.Equal, Value = id}
            });
            this.computerService.deleteBarInfoForYunMeng(code);//云盟门店数据
            return true;
        }

        public JsonResult GetBarInfo(int id)
        {
            BarInfo bar = this.service.FindOne(new List<Parameter>() { 
                new Parameter(){Name = "ID", Operator = ConditionType.Equal, Value = id}
            }, null);
            // ZoneName is filled from ZoneCode just before serializing, so the JSON carries the
            // full area name.
            bar.ZoneName = Utility.GetFullZoneName(bar.ZoneCode);
            return Json(bar, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public bool SaveBar(BarInfo bar)
        {
            // A zero ID marks a new store; any other ID is treated as an edit of an existing row.
            if (bar.ID == 0)
            {
                // Only new stores have their password hashed: the posted plain text is replaced by
                // an MD5 hex digest produced by FormsAuthentication.
                bar.Password = FormsAuthentication.HashPasswordForStoringInConfigFile(bar.Password, "MD5");
                bar.CreateDate = DateTime.Now;
                this.service.InsertEntity(bar);
            }
            else
            {
                // Loads the stored row and copies the editable fields onto it, so fields not
                // listed here, such as Password, CreateDate and Status, keep their stored values
                // and an edit never rehashes the password.
                BarInfo entity = this.service.FindOne(new List<Parameter>() { 
                    new Parameter(){Name = "ID", Operator = ConditionType.Equal, Value = bar.ID}
                }, null);
                entity.Account = bar.Account;
                entity.Address = bar.Address;
                entity.AdminName = bar.AdminName;
                entity.AdminPhone = bar.AdminPhone;
                entity.AuthCode = bar.AuthCode;
                entity.BarAddress = bar.BarAddress;
                entity.BarPhone = bar.BarPhone;
                entity.BindType = bar.BindType;
                entity.ChainScheme = bar.ChainScheme;
                entity.Client = bar.Client;
                entity.Code = bar.Code;
                entity.DepositScheme = bar.DepositScheme;
                entity.GongAnID = bar.GongAnID;
                entity.GongShangID = bar.GongShangID;
                entity.HardwareCode = bar.HardwareCode;
                // IP can change only while the stored Status is 0; for any other status the posted
                // IP is ignored.
                if (entity.Status == 0)
                {
                    entity.IP = bar.IP;
                }
                entity.Name = bar.Name;
                entity.OwnerName = bar.OwnerName;
                entity.OwnerPhone = bar.OwnerPhone;
                entity.RuleScheme = bar.RuleScheme;
                entity.WenHuaID = bar.WenHuaID;
                entity.ZipCode = bar.ZipCode;
                entity.ZoneCode = bar.ZoneCode;
                entity.GroupCode = bar.GroupCode;
                entity.LevelScheme = bar.LevelScheme;
                entity.IsUpdateMember = bar.IsUpdateMember;
                this.service.UpdateEntity(entity);
            }

            // Runs for both inserts and updates, after the database write, with the posted code;
            // if Code was changed in this edit, only the new code is passed on.
            this.computerService.updateBarInfoForYunMeng(bar.Code);//云盟门店数据

            return true;
        }

        /// <summary>
        /// The group argument selects the filter: null, empty or "全部" lists all stores, "未分组" lists
        /// stores whose GroupCode is null, and any other value must equal GroupCode exactly. Every
        /// branch sorts by ID descending.
        /// </summary>
        public JsonResult FindPaginationForBar(int pageIndex, int pageSize,string  group)
        {
            Pagination<BarInfo> result = null;
            if (string.IsNullOrEmpty(group) || group == "全部")
            {
                result = this.service.FindPagination(pageIndex, pageSize, null, new List<SortOrder>() { 
                    new SortOrder(){ Name = "ID", Descending = true}
                });
            }
            else if (group == "未分组")
            {
                result = this.service.FindPagination(pageIndex, pageSize, new List<Parameter>() { 
                    new Parameter(){Name = "GroupCode", Operator = ConditionType.ISNULL}
                }, new List<SortOrder>() { 
                    new SortOrder(){ Name = "ID", Descending = true}
                });
            }
            else
            {
                result = this.service.FindPagination(pageIndex, pageSize, new List<Parameter>() { 
                    new Parameter(){Name = "GroupCode", Operator = ConditionType.Equal, Value = group}
                }, new List<SortOrder>() { 
                    new SortOrder(){ Name = "ID", Descending = true}
                });
            }
            // Only the rows of the returned page get ZoneName filled, with one lookup per row.
            foreach (BarInfo b in result.Data)
            {
                b.ZoneName = Utility.GetFullZoneName(b.ZoneCode);
            }
            return this.Json(result, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region 门店分组

        public ActionResult Group()
        {
            return View();
        }

        public JsonResult GetBarGroup(int id)
        {
            BarGroup group = this.groupService.FindOne(new List<Parameter>() { 
                new Parameter(){Name = "ID", Operator = ConditionType.Equal, Value = id}
            }, null);
            return this.Json(group, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public bool DeleteGroup(int id)
        {
            this.groupService.DeleteEntity(new List<Parameter>() { 
                new Parameter(){Name = "ID", Operator = ConditionType.Equal, Value = id}
            });
            return true;
        }

        [HttpPost]
        public bool SaveGroup(BarGroup group)
        {
            // A zero ID inserts the posted group; otherwise only Code, Remark and State are copied
            // onto the stored group.
            if (group.ID == 0)
            {
                this.groupService.InsertEntity(group);
            }
            else
            {
                BarGroup entity = this.groupService.FindOne(new List<Parameter>() { 
                    new Parameter(){Name = "ID", Operator = ConditionType.Equal, Value = group.ID}
                }, null);
                entity.Code = group.Code;
                entity.Remark = group.Remark;
                entity.State = group.State;
                this.groupService.UpdateEntity(entity);
            }
            return true;
        }

        public JsonResult FindPaginationForGroup(int pageIndex, int pageSize)
        {
            Pagination<BarGroup> result = this.groupService.FindPagination(pageIndex, pageSize, null, new List<SortOrder>() { 
                new SortOrder(){ Name = "ID", Descending = true}
            });
            return this.Json(result, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region 门店等级方案

        public ActionResult Level()
        {
            return View();
        }

        public JsonResult GetLevelScheme(long id)
        {
            LevelScheme scheme = this.schemeService.FindOne(new List<Parameter>() { 
                new Parameter(){Name = "ID", Operator = ConditionType.Equal, Value = id}
            }, null);
            return this.Json(scheme, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns true when no account uses any level of the scheme, false otherwise. Details are
        /// matched by ID.Scheme against the scheme name, then one account lookup runs per detail by
        /// its level name, stopping at the first hit; a scheme with no details returns true.
        /// </summary>
        public bool IsLevelSchemeUse(string levelName)
        {
            bool result = true;
            List<LevelDetail> details = this.detailService.Find(new List<Parameter>() { 
                new Parameter(){Name = "ID.Scheme", Operator = ConditionType.Equal, Value = levelName}
            }, null);
            foreach (LevelDetail item in details)
            {
                AccountCenter account = this.accountService.FindOne(new List<Parameter>() { 
                    new Parameter(){Name = "LevelName", Operator = ConditionType.Equal, Value = item.ID.Name}
                }, null);
                if (account != null)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false if at least one account has LevelName equal to DetailName, and true when
        /// none does.
        /// </summary>
        public bool IsLevelDetailUse(string DetailName)
        {
            bool result = true;

            AccountCenter account = this.accountService.FindOne(new List<Parameter>() { 
                    new Parameter(){Name = "LevelName", Operator = ConditionType.Equal, Value = DetailName}
                }, null);
            if (account != null)
            {
                result = false;

            }

            return result;
        }

        [HttpPost]
        public bool DeleteLevelScheme(long id)
        {
            // Details reference their scheme by name, not by ID, so the scheme is loaded first to
            // get its Name.
            LevelScheme scheme = this.schemeService.FindOne(new List<Parameter>() { 
                new Parameter(){Name = "ID", Operator = ConditionType.Equal, Value = id}
            }, null);
            List<LevelDetail> details = this.detailService.Find(new List<Parameter>() { 
                new Parameter(){Name = "ID.Scheme", Operator = ConditionType.Equal, Value = scheme.Name}
            }, null);
            // Each detail is removed one by one before the scheme itself is deleted.
            if (details != null && details.Count > 0)
            {
                foreach (LevelDetail item in details)
                {
                    this.detailService.DeleteEntity(item);
                }
            }
            this.schemeService.DeleteEntity(scheme);
            return true;
        }

        [HttpPost]
        public bool SaveLevelScheme(LevelScheme ls)
        {

            // An update copies Name and the Add, Edit and Delete values onto the stored scheme.
            if (ls.ID == 0)
            {
                this.schemeService.InsertEntity(ls);
            }
            else
            {
                LevelScheme entity = this.schemeService.FindOne(new List<Parameter>() { 
                    new Parameter(){Name = "ID", Operator = ConditionType.Equal, Value = ls.ID}
                }, null);
                entity.Name = ls.Name;
                entity.Add = ls.Add;
                entity.Edit = ls.Edit;
                entity.Delete = ls.Delete;
                this.schemeService.UpdateEntity(entity);
            }
            return true;
        }

        [HttpPost]
        public bool DeleteLevelDetail(ViewLevelDetail vld)
        {
            // A detail has a three-part key; the view model carries the Level part in its ID
            // property, alongside Scheme and Name, and all three must match.
            LevelDetail detail = this.detailService.FindOne(new List<Parameter>() { 
                new Parameter(){Name = "ID.Level", Operator = ConditionType.Equal, Value = vld.ID},
                new Parameter(){Name = "ID.Scheme", Operator = ConditionType.Equal, Value = vld.Scheme},
                new Parameter(){Name = "ID.Name", Operator = ConditionType.Equal, Value = vld.Name}
            }, null);
            this.detailService.DeleteEntity(detail);
            return true;
        }

        [HttpPost]
        public bool SaveLevelDetail(ViewLevelDetail vld)
        {
            // vld.ID doubles as the key's Level value, and zero means a new detail.
            if (vld.ID == 0)
            {
                LevelDetail detail = new LevelDetail();
                detail.ID = new LevelDetailKey();
                // New details are stored with the fixed Level 255 and CountType 8, so a later edit
                // or delete of such a detail must send ID 255 to find it again.
                detail.ID.Level = 255;
                detail.ID.Name = vld.Name;
                detail.ID.Scheme = vld.Scheme;
                detail.CountType = 8;
                detail.Score = vld.Score;
                // ToScore is stored as an integer a hundred times the posted value: a posted 1.5
                // is stored as 150.
                detail.ToScore = Convert.ToInt32(vld.ToScore * 100);
                detail.FeeDisc = vld.FeeDisc;
                detail.SaleDisc = vld.SaleDisc;
                detail.AutoUp = vld.AutoUp;
                detail.AutoDown = vld.AutoDown;
                detail.Remark = vld.Remark;
                this.detailService.InsertEntity(detail);
            }
            else
            {
                // Only the score, discount, auto up/down and remark values change; Level, Scheme
                // and Name are used to find the row and stay as they are.
                LevelDetail detail = this.detailService.FindOne(new List<Parameter>() { 
                    new Parameter(){Name = "ID.Level", Operator = ConditionType.Equal, Value = vld.ID},
                    new Parameter(){Name = "ID.Scheme", Operator = ConditionType.Equal, Value = vld.Scheme},
                    new Parameter(){Name = "ID.Name", Operator = ConditionType.Equal, Value = vld.Name}
                }, null);
                detail.Score = vld.Score;
                detail.ToScore = Convert.ToInt32(vld.ToScore * 100);
                detail.FeeDisc = vld.FeeDisc;
                detail.SaleDisc = vld.SaleDisc;
                detail.AutoUp = vld.AutoUp;
                detail.AutoDown = vld.AutoDown;
                detail.Remark = vld.Remark;
                this.detailService.UpdateEntity(detail);
            }
            return true;
        }

        /// <summary>
        /// Returns all schemes with no filter or sort order.
        /// </summary>
        public JsonResult GetLevelSchemes()
        {
            List<LevelScheme> levelSchemes = this.schemeService.Find(null, null);
            return this.Json(levelSchemes, JsonRequestBehavior.AllowGet);
        }

        public JsonResult FindPaginationForLevel(int pageIndex, int pageSize)
        {
            // After the page loads, each scheme on it gets its details attached by one extra
            // query, sorted by Score.
            Pagination<LevelScheme> result = this.schemeService.FindPagination(pageIndex, pageSize, null, new List<SortOrder>() { 
                new SortOrder(){ Name = "ID", Descending = true}
            });
            foreach (LevelScheme item in result.Data)
            {
                item.Details = this.detailService.Find(new List<Parameter>() { 
                    new Parameter(){Name = "ID.Scheme", Operator = ConditionType.Equal, Value = item.Name}
                }, new List<SortOrder>() { 
                    new SortOrder() { Name = "Score" }
                });
            }
            return this.Json(result, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region 门店树

        /// <summary>
        /// Builds a JavaScript-style array of tree nodes by string formatting rather than through
        /// the JSON serializer. Area IDs are read as six-character codes: ones ending in 0000 are
        /// provinces, e.g. 130000; ones ending in 00 but not 0000 are cities under their Province
        /// value, e.g. 130100; all others are districts under their City value, e.g. 130102.
        /// </summary>
        public string GetAreaTree()
        {
            List<Area> areas = Utility.Areas;
            List<string> nodes = new List<string>();
            // Formatting a null parent yields an empty string, so province nodes come out with pId
            // ''.
            List<string> provinceNodes = (from s in from p in areas where p.ID.Substring(2) == "0000" select p
                                       select string.Format("{{ id: '{0}', pId: '{1}', name: '{2}' }}",
                                       new object[] { s.ID, null, s.Name })).ToList();
            List<string> cityNodes = (from s in from p in areas
                                        where (p.ID.Substring(2) != "0000") && (p.ID.Substring(4) == "00")
                                        select p
                                        select string.Format("{{ id: '{0}', pId: '{1}', name: '{2}' }}",
                                        new object[] { s.ID, s.Province, s.Name })).ToList();
            List<string> districtNodes = (from s in from p in areas where p.ID.Substring(4) != "00" select p
                                        select string.Format("{{ id: '{0}', pId: '{1}', name: '{2}' }}",
                                        new object[] { s.ID, s.City, s.Name })).ToList();
            // Provinces are added first, then cities, then districts, so each level is listed
            // after the level above it.
            nodes.AddRange(provinceNodes);
            nodes.AddRange(cityNodes);
            nodes.AddRange(districtNodes);
            return string.Format("[{0}]", string.Join(",", nodes.ToArray()));
        }

        public string GetGroupTree()
        {
            // Each group becomes a root node whose id is the group ID and whose name is its Code;
            // a fixed node with id '0' is appended for stores without a group.
            List<BarGroup> groups = this.groupService.Find(null, null);
            List<string> list = new List<string>();
            List<string> groupNodes = (from s in groups
                                       select string.Format("{{ id: '{0}', pId: '{1}', name: '{2}', type: 'group' }}",
      new object[] { s.ID, null, s.Code })).ToList();

            list.AddRange(groupNodes);
            list.Add("{ id: '0', pId: '', name: '未分组', type: 'group' }");
            return string.Format("[{0}]", string.Join(",", list.ToArray()));
        }

        public JsonResult SearchBarsFromGroup(string id, string pid, string type)
        {
            // Loads every store and filters in memory. With type "group" the clicked id is
            // compared to GroupCode; any other type treats id as a store ID, and int.Parse throws
            // if it is not a number.
            List<BarInfo> bars = Global.GetInstance<IBarInfoService>().Find(null, null);
            if (type == "group")
            {
                var barinfos = bars.Where(p => p.GroupCode == id).ToList();
                return Json(barinfos, JsonRequestBehavior.AllowGet);
            }
            else
            {
                var barinfo = bars.Where(p => p.ID == int.Parse(id)).ToList();
                return Json(barinfo, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult SearchBarsFromArea(string id, string pid, string type)
        {
            // Works like the group search: type "area" matches id against ZoneCode exactly, so a
            // province or city code only finds stores whose ZoneCode is that very code, and other
            // types look up a single store by numeric ID.
            List<BarInfo> bars = Global.GetInstance<IBarInfoService>().Find(null, null);
            if (type == "area")
            {
                var barinfos = bars.Where(p => p.ZoneCode == id).ToList();
                return Json(barinfos, JsonRequestBehavior.AllowGet);
            }
            else
            {
                var barinfo = bars.Where(p => p.ID == int.Parse(id)).ToList();
                return Json(barinfo, JsonRequestBehavior.AllowGet);
            }
        }


        #endregion
    }
}
