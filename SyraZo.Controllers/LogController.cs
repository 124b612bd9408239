/*
 * Serves the log pages and the JSON searches behind them, for computer session logs and hand-over
 * records. Each search turns a SearchCondition into a list of Parameter filters and asks a service
 * for one sorted page. Computer-log rows are then paired with their BarInfo, taken from the bar
 * list fetched once per request, and with an account looked up by SerialID. Rows that carry an
 * NLog blob are decrypted into a TChainComputerLog struct whose fields overwrite the row's own.
 * Hand-over rows are instead nested by group code and then by bar before being returned.
 */
using SyraZo.Entities;
using SyraZo.Common;
using SyraZo.Models;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web.Mvc;

namespace SyraZo.Controllers
{
    public class LogController : Controller
    {
        /// <summary>
        /// Resolved through Global.GetInstance as the controller is constructed; MVC normally
        /// builds a controller per request, so these lookups run on every request.
        /// </summary>
        private IServices.IComputerService computerService = Global.GetInstance<IServices.IComputerService>();
        private IServices.ICommonService<BarInfo> barService = Global.GetInstance<IServices.ICommonService<BarInfo>>();

        private IServices.ICommonService<AccountCenter> accountService = Global.GetInstance<IServices.ICommonService<AccountCenter>>();

        private IServices.ICommonService<HandOver> handOverService = Global.GetInstance<IServices.ICommonService<HandOver>>();

        #region 计算机日志

        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// group is handed to the view unchanged through ViewBag.GroupCode and is null when the
        /// request does not supply it.
        /// </summary>
        public ActionResult Computer(string group)
        {
            ViewBag.GroupCode = group;
            return View();
        }

        public ActionResult HandOver()
        {
            return View();
        }
        public ActionResult ComputerSearch()
        {
            return View();
        }

        /// <summary>
        /// Returns one page of computer logs, newest StartTime first, filtered by card suffix, time
        /// range and either a single bar code or a bar group.
        /// </summary>
        public JsonResult FindPaginationForComputer(SearchCondition sc)
        {
            Pagination<ComputerLog> page = null;
            List<BarInfo> bars = barService.Find();
            List<Parameter> ps = new List<Parameter>();

            List<ViewComputer> listview = new List<ViewComputer>();
            // A card filter cannot be applied to the stored serial directly, so every matching log
            // row is fetched, its serial decrypted, and the row IDs collected for an ID In
            // condition.
            if (!string.IsNullOrEmpty(sc.Card))
            {
                computerService.GetComputer(sc.StartTime.ToString(), sc.EndTime.ToString()).ForEach(o =>
                {
                    // Decrypted serials can carry trailing NUL characters, which would keep the
                    // EndsWith suffix match below from succeeding.
                    o.sSerialID = Aes.Decrypt(o.sSerialID).Replace("\0", "");
                    listview.Add(o);
                });
                // Matches by suffix: a card of "1234" selects rows whose decrypted serial is, for
                // example, "AB001234".
                var ids = listview.Where(p => p.sSerialID.EndsWith(sc.Card)).Select(o => o.iID.ToString()).ToList();
                if (ids.Count() > 0)
                {
                    var values = new List<object>();
                    values.AddRange(ids);
                    ps.Add(new Parameter { Name = "ID", Operator = ConditionType.In, Values = values });
                }                
                else
                {
                    // With no matching IDs, an equality test on SerialID against a fixed literal
                    // is added instead, so the card filter still constrains the query rather than
                    // being dropped.
                    ps.Add(new Parameter { Name = "SerialID", Operator = ConditionType.Equals, Value = "xxxxxx" });
                }
            }

            // An unbound time field keeps default(DateTime), which therefore means no bound on
            // that side.
            if (sc.StartTime != default(DateTime))
            {
                ps.Add(new Parameter { Name = "StartTime", Operator = ConditionType.GreaterThanOrEquals, Value = sc.StartTime });
            }
            if (sc.EndTime != default(DateTime))
            {
                ps.Add(new Parameter { Name = "StartTime", Operator = ConditionType.LessThanOrEquals, Value = sc.EndTime });
            }
            // A specific bar code takes precedence; the group filter is considered only when no
            // code is given.
            if (!string.IsNullOrEmpty(sc.Code))
            {
                ps.Add(new Parameter { Name = "BarCode", Operator = ConditionType.Equals, Value = sc.Code });
            }
            else
            {
                // The literal 全部 selects every group and 未分组 selects bars with an empty GroupCode;
                // any other value is treated as a group code.
                if (!string.IsNullOrEmpty(sc.Group) && sc.Group != "全部")
                {
                    if (sc.Group == "未分组")
                    {
                        var noGroupCode = bars.Where(p => string.IsNullOrEmpty(p.GroupCode)).Select(s => s.Code).Distinct().ToList();
                        // If no bar belongs to the requested group, an empty page is returned
                        // without querying logs: RecordCount 0, Data null, paging fields left at
                        // their defaults.
                        if (noGroupCode == null || noGroupCode.Count == 0)
                        {
                            page = new Pagination<ComputerLog>();
                            page.RecordCount = 0;
                            page.Data = null;
                            return Json(page, JsonRequestBehavior.AllowGet);
                        }
                        else
                        {
                            var values = new List<object>();
                            values.AddRange(noGroupCode);
                            ps.Add(new Parameter { Name = "BarCode", Operator = ConditionType.In, Values = values });
                        }
                    }
                    else
                    {
                        // Group membership is taken from the bar list, so logs are filtered
                        // through their bars' codes, deduplicated with Distinct.
                        var groupBarCodes = bars.Where(p => p.GroupCode == sc.Group).Select(s => s.Code).Distinct().ToList();
                        if (groupBarCodes == null || groupBarCodes.Count == 0)
                        {
                            page = new Pagination<ComputerLog>();
                            page.RecordCount = 0;
                            page.Data = null;
                            return Json(page, JsonRequestBehavior.AllowGet);
                        }
                        else
                        {
                            var values = new List<object>();
                            values.AddRange(groupBarCodes);
                            ps.Add(new Parameter { Name = "BarCode", Operator = ConditionType.In, Values = values });
                        }
                    }

                }
            }
            // Filters combine as passed in ps; the sort is fixed to StartTime descending
            // regardless of the request.
            page = computerService.FindPagination(sc.PageIndex, sc.PageSize, ps, new List<SortOrder> { new SortOrder { Name = "StartTime", Descending = true } });
            // The result is rewrapped so each row can carry its bar and account alongside the log
            // while keeping the same paging numbers.
            Pagination<ExComputerLog> exPage = new Pagination<ExComputerLog>();
            exPage.PageIndex = page.PageIndex;
            exPage.PageSize = page.PageSize;
            exPage.RecordCount = page.RecordCount;
            if (page.Data != null)
            {
                // For each row the bar is found by a linear search of the bar list, null if
                // absent, and the account by a separate FindOne on SerialID, so a page of N rows
                // makes N account queries.
                exPage.Data = page.Data.Select(p => new ExComputerLog { Log = p, Bar = bars.Where(b => b.Code == p.BarCode).FirstOrDefault(), Account = accountService.FindOne(new List<Parameter>() { new Parameter { Name = "SerialID", Operator = ConditionType.Equals, Value = p.SerialID } }) }).ToList();
                foreach (var o in page.Data)
                {
                    if (o.NLog != null)
                    {
                        // NLog holds an encrypted byte blob; it is decrypted and mapped onto the
                        // TChainComputerLog layout, then its fields replace the row's plain
                        // columns.
                        var chainLog = (TChainComputerLog)Aes.BytesToStruct(Aes.Decrypt(o.NLog, ""), typeof(TChainComputerLog));
                        o.BarCode = chainLog.sBarCode;
                        o.ComName = chainLog.sComName;
                        o.ComIP = chainLog.sComIP;
                        // Numeric fields arrive as byte arrays and are read from offset 0 as
                        // 32-bit integers in machine byte order; on little-endian hardware bytes
                        // 10 00 00 00 give 16.
                        o.UseTime = BitConverter.ToInt32(chainLog.iUseTime, 0);
                        o.ClientType = BitConverter.ToInt32(chainLog.iClientType, 0);
                        o.CountType = BitConverter.ToInt32(chainLog.iCountType, 0);
                        o.Fee = BitConverter.ToInt32(chainLog.iFee, 0);
                        o.DepositFee = BitConverter.ToInt32(chainLog.iDepositFee, 0);
                        o.PresentFee = BitConverter.ToInt32(chainLog.iPresentFee, 0);
                        o.Money = BitConverter.ToInt32(chainLog.iMoney, 0);
                        o.Deposit = BitConverter.ToInt32(chainLog.iDeposit, 0);
                        o.Present = BitConverter.ToInt32(chainLog.iPresent, 0);
                        o.Time = BitConverter.ToInt32(chainLog.iTime, 0);
                        o.Increase = BitConverter.ToInt32(chainLog.iIncrease, 0);
                        o.ExtraFee = BitConverter.ToInt32(chainLog.iExtraFee, 0);
                        o.VirtualFee = BitConverter.ToInt32(chainLog.iVirtualFee, 0);
                        o.Discount = BitConverter.ToInt32(chainLog.iDiscount, 0);
                        o.Score = BitConverter.ToInt32(chainLog.iIncrease, 0);
                        o.TrueName = StringData.StringSec(chainLog.sTrueName, 0);
                        o.IDType = chainLog.sIDType;
                        o.IDNumber = chainLog.sIDNumber;
                        o.SerialIDDes = StringData.StringSec(chainLog.sSerialID, 1);
                        o.Sex = chainLog.sSex;
                        o.Birthday = chainLog.sBirthday;
                        o.Nation = chainLog.sNation;
                        o.Country = chainLog.sCountry;
                        o.Address = chainLog.sAddress;
                        o.Department = chainLog.sDepartment;

                    }
                }
            }
            return Json(exPage, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns one page of hand-over records whose Data is nested by group code and then by
        /// bar, each level carrying its row count.
        /// </summary>
        public JsonResult FindPaginationForHandOver(SearchCondition sc)
        {
            List<Parameter> ps = new List<Parameter>();
            // Bar names and group codes are not stored on hand-over rows, so they are filled in
            // from this list after the query.
            List<BarInfo> bars = barService.Find();//获取所有终端
            if (!string.IsNullOrEmpty(sc.Code))
            {
                ps.Add(new Parameter { Name = "BarCode", Operator = ConditionType.Equals, Value = sc.Code });
            }
            if (sc.StartTime != default(DateTime))
            {
                ps.Add(new Parameter { Name = "StartTime", Operator = ConditionType.GreaterThanOrEquals, Value = sc.StartTime });
            }
            if (sc.EndTime != default(DateTime))
            {
                // The end bound is applied to StopTime here, whereas the start bound uses
                // StartTime.
                ps.Add(new Parameter { Name = "StopTime", Operator = ConditionType.LessThanOrEquals, Value = sc.EndTime });
            }
            // Sorting by BarCode first keeps each bar's records together within the page, with the
            // latest StartTime first inside a bar.
            Pagination<HandOver> page = handOverService.FindPagination(sc.PageIndex, sc.PageSize, ps, new List<SortOrder> { new SortOrder { Name = "BarCode" }, new SortOrder { Name = "StartTime", Descending = true } });
            if (page.Data != null && page.Data.Count > 0)
            {
                foreach(var info in page.Data)
                {
                    var bar = bars.Where(b => b.Code == info.BarCode).FirstOrDefault();
                    // Rows whose bar is no longer in the list get empty strings, so they fall into
                    // a group keyed by the empty code.
                    info.BarName = bar != null ? bar.Name : "";
                    info.GroupCode = bar != null ? bar.GroupCode : "";
                }
                // Grouping is done only over the current page; rows G1/B1, G1/B1, G1/B2 become
                // GroupCode G1, Count 3, List [B1 Count 2, B2 Count 1], each bar entry holding its
                // own rows.
                var res = page.Data.GroupBy(s => s.GroupCode).Select(gc => new { GroupCode = gc.Key, Count = gc.Count(), List = gc.ToList().GroupBy(b => new { BarCode = b.BarCode, BarName = b.BarName }).Select(gb => new { BarCode = gb.Key.BarCode, BarName = gb.Key.BarName, Count = gb.Count(), List = gb.ToList() }).ToList() });
                return Json(new { PageIndex = page.PageIndex, PageSize = page.PageSize, RecordCount = page.RecordCount, Data = res.ToList() }, JsonRequestBehavior.AllowGet);
            }
            else
            {
                // An empty page keeps the same JSON shape, with Data set to null, so the client
                // reads the same fields in both cases.
                return Json(new { PageIndex = page.PageIndex, PageSize = page.PageSize, RecordCount = page.RecordCount, Data = (List<HandOver>)null}, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Like the computer-log search but looks up one card by exact SerialID and applies no bar
        /// or group filter.
        /// </summary>
        public JsonResult FindPaginationForUnserLog(SearchCondition sc)
        {
            Pagination<ComputerLog> page = null;
            List<BarInfo> bars = barService.Find();
            Pagination<ExComputerLog> exPage = new Pagination<ExComputerLog>();
            List<Parameter> ps = new List<Parameter>();

            if (!string.IsNullOrEmpty(sc.Card))
            {
                // Spaces are turned back into '+', since URL form decoding turns a '+' in a query
                // value into a space and the exact match would otherwise fail.
                ps.Add(new Parameter { Name = "SerialID", Operator = ConditionType.Equals, Value = sc.Card.Replace(' ', '+') });
            }

            if (sc.StartTime != default(DateTime))
            {
                ps.Add(new Parameter { Name = "StartTime", Operator = ConditionType.GreaterThanOrEquals, Value = sc.StartTime });
            }
            if (sc.EndTime != default(DateTime))
            {
                ps.Add(new Parameter { Name = "StartTime", Operator = ConditionType.LessThanOrEquals, Value = sc.EndTime });
            }

            page = computerService.FindPagination(sc.PageIndex, sc.PageSize, ps, new List<SortOrder> { new SortOrder { Name = "StartTime", Descending = true } });

            exPage.PageIndex = page.PageIndex;
            exPage.PageSize = page.PageSize;
            exPage.RecordCount = page.RecordCount;
            if (page.Data != null)
            {
                // Enrichment and NLog decoding repeat the steps of FindPaginationForComputer, so a
                // change to one should be mirrored in the other.
                exPage.Data = page.Data.Select(p => new ExComputerLog { Log = p, Bar = bars.Where(b => b.Code == p.BarCode).FirstOrDefault(), Account = accountService.FindOne(new List<Parameter>() { new Parameter { Name = "SerialID", Operator = ConditionType.Equals, Value = p.SerialID } }) }).ToList();
                foreach (var o in page.Data)
                {
                    if (o.NLog != null)
                    {
                        var chainLog = (TChainComputerLog)Aes.BytesToStruct(Aes.Decrypt(o.NLog, ""), typeof(TChainComputerLog));
                        o.BarCode = chainLog.sBarCode;
                        o.ComName = chainLog.sComName;
                        o.ComIP = chainLog.sComIP;
                        o.UseTime = BitConverter.ToInt32(chainLog.iUseTime, 0);
                        o.ClientType = BitConverter.ToInt32(chainLog.iClientType, 0);
                        o.CountType = BitConverter.ToInt32(chainLog.iCountType, 0);
                        o.Fee = BitConverter.ToInt32(chainLog.iFee, 0);
                        o.DepositFee = BitConverter.ToInt32(chainLog.iDepositFee, 0);
                        o.PresentFee = BitConverter.ToInt32(chainLog.iPresentFee, 0);
                        o.Money = BitConverter.ToInt32(chainLog.iMoney, 0);
                        o.Deposit = BitConverter.ToInt32(chainLog.iDeposit, 0);
                        o.Present = BitConverter.ToInt32(chainLog.iPresent, 0);
                        o.Time = BitConverter.ToInt32(chainLog.iTime, 0);
                        o.Increase = BitConverter.ToInt32(chainLog.iIncrease, 0);
                        o.ExtraFee = BitConverter.ToInt32(chainLog.iExtraFee, 0);
                        o.VirtualFee = BitConverter.ToInt32(chainLog.iVirtualFee, 0);
                        o.Discount = BitConverter.ToInt32(chainLog.iDiscount, 0);
                        o.Score = BitConverter.ToInt32(chainLog.iIncrease, 0);
                        o.TrueName = StringData.StringSec(chainLog.sTrueName, 0);
                        o.IDType = chainLog.sIDType;
                        o.IDNumber = chainLog.sIDNumber;
                        o.SerialIDDes = StringData.StringSec(chainLog.sSerialID, 1);
                        o.Sex = chainLog.sSex;
                        o.Birthday = chainLog.sBirthday;
                        o.Nation = chainLog.sNation;
                        o.Country = chainLog.sCountry;
                        o.Address = chainLog.sAddress;
                        o.Department = chainLog.sDepartment;

                    }
                }
            }
            return Json(exPage, JsonRequestBehavior.AllowGet);
        }

        #endregion
    }
}
