/*
 * Serves MVC actions that list, load, save and delete three kinds of billing scheme: chain
 * schemes, deposit schemes with their detail rows, and rule schemes with their time-slot detail
 * rows, plus an auto-deposit status. Each action builds Parameter and SortOrder lists and passes
 * them to the shared service fields. Reads return JSON, and writes return true or a status code.
 * Deposit and rule details are tied to their scheme by the Scheme value, so deleting a scheme
 * first removes its details. Rule options are stored as a JSON byte array of ChainOption, written
 * by SaveRuleScheme and unpacked into OptionData by FindPaginationForRule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Common;
using SyraZo.Models;
using System.Web.Script.Serialization;

namespace SyraZo.Controllers
{
    //计费方案信息控制器
    public class SchemeController : Controller
    {
        /// <summary>
        /// Each service is resolved through Global.GetInstance when the controller instance is
        /// created, and all actions below share these fields.
        /// </summary>
        ICommonService<ChainScheme> chainService = SyraZo.Common.Global.GetInstance<ICommonService<ChainScheme>>();
        ICommonService<DepositScheme> depositService = SyraZo.Common.Global.GetInstance<ICommonService<DepositScheme>>();
        ICommonService<DepositDetail> depositDetailService = SyraZo.Common.Global.GetInstance<ICommonService<DepositDetail>>();
        ICommonService<RuleScheme> ruleService = SyraZo.Common.Global.GetInstance<ICommonService<RuleScheme>>();
        ICommonService<RuleDetail> ruleDetailService = SyraZo.Common.Global.GetInstance<ICommonService<RuleDetail>>();
        IComputerService computerService = SyraZo.Common.Global.GetInstance<IComputerService>();
       
        public ActionResult Chain()
        {
            return View();
        }

        [HttpPost]
        public bool DeleteChain(long id)
        {
            // Deletes by an ID equality filter and returns true without checking the outcome.
            List<Parameter> ps=new List<Parameter>();
            ps.Add(new Parameter() { Name = "ID", Operator = ConditionType.Equal, Value = id });
            chainService.DeleteEntity(ps);
            return true;
        }

        public JsonResult GetChainSchema(long id)
        {

            List<Parameter> ps = new List<Parameter>();
            ps.Add(new Parameter() { Name = "ID", Operator = ConditionType.Equal, Value = id });
            ChainScheme entity = chainService.FindOne(ps,null);
            return Json(entity, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public bool SaveChainSchema(ChainScheme scheme)
        {
            // ID 0 marks a new scheme. Any other ID loads the stored row and copies only Name,
            // Money, Deposit, Present and Cost onto it, so other stored fields keep their values.
            if (scheme.ID == 0)
            {
                chainService.InsertEntity(scheme);
            }
            else
            {
                List<Parameter> ps = new List<Parameter>();
                ps.Add(new Parameter() { Name = "ID", Operator = ConditionType.Equal, Value = scheme.ID });
                ChainScheme data = chainService.FindOne(ps,null);
                data.Name = scheme.Name;
                data.Money = scheme.Money;
                data.Deposit = scheme.Deposit;
                data.Present = scheme.Present;
                data.Cost = scheme.Cost;
                chainService.UpdateEntity(data);
            }
            return true;
        }

        public JsonResult FindPaginationForChain(int pageIndex, int pageSize)
        {
            // No filter is passed, so the pages cover every chain scheme, newest ID first.
            var list = chainService.FindPagination(pageIndex, pageSize, null, new List<SortOrder> { new SortOrder { Name = "ID", Descending = true } });
            return Json(list, JsonRequestBehavior.AllowGet);
        }


        public ActionResult Deposit()
        {
            return View();
        }

        public ActionResult AutoDeposit()
        {
            return View();
        }

        public JsonResult GetAutoDeposit()
        {
            int isdeposit = computerService.getDespoit();
            return Json(isdeposit, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult SaveAutoDeposit(int status)
        {
            int isdeposit = 0;
            // A getDespoit result of 2 leads to InsertDespoit, and any other result leads to
            // updateDespoit; whichever call runs, its result is returned as JSON.
            if (computerService.getDespoit() == 2)
            {
                isdeposit = computerService.InsertDespoit(status);
            }
            else
            {
                isdeposit = computerService.updateDespoit(status);
            }
            return Json(isdeposit, JsonRequestBehavior.AllowGet);
        }



        public JsonResult GetDepositSchemes()
        {
           
            List<DepositScheme> Schemes = depositService.Find(null,null);
            return Json(Schemes, JsonRequestBehavior.AllowGet);
        }


        public JsonResult FindPaginationForDeposit(int pageIndex, int pageSize)
        {
            
            Pagination<DepositScheme> list = depositService.FindPagination(pageIndex, pageSize, null, new List<SortOrder> { new SortOrder { Name = "ID", Descending = true } });

            
            // Details are loaded once for all schemes and matched in memory by Scheme value, with
            // each list ordered by Sort, instead of querying once per page row.
            List<DepositDetail> detailList = depositDetailService.Find(null, null);

            foreach (var info in list.Data)
            {
                info.Details = detailList.Where(p => p.Scheme == info.Scheme).OrderBy(p => p.Sort).ToList();
            }

            return Json(list, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public bool DeleteDepositScheme(long id)
        {
            // The scheme is loaded first because its Scheme value, not its ID, links it to detail
            // rows; the details are removed before the scheme itself.
            var data = depositService.FindOne(new List<Parameter>() { new Parameter() { Name = "ID", Operator = ConditionType.Equal, Value = id } }, null);

          
            // All details are fetched and filtered in memory, so an empty match skips the delete
            // loop.
            var detail = depositDetailService.Find(null, null).Where(p => p.Scheme == data.Scheme).ToList();

           
            if (detail != null && detail.Count > 0)
            {
                foreach (var item in detail)
                {
                    depositDetailService.DeleteEntity(item);
                }
            }

            
            depositService.DeleteEntity(data);

            return true;
        }

        [HttpPost]
        public bool DeleteDepositSchemeDetail(int id)
        {
            // Removes one detail by ID and leaves its parent scheme untouched.
            depositDetailService.DeleteEntity(new List<Parameter>() { new Parameter() { Name = "ID", Operator = ConditionType.Equal, Value = id } });
            return true;
        }

        [HttpPost]
        public bool SaveDepositScheme(DepositScheme info)
        {
            // Unlike SaveChainSchema, an existing deposit scheme is replaced from the posted
            // object as a whole.
            if (info.ID == 0)
            {
                depositService.InsertEntity(info);
            }
            else
            {
                depositService.UpdateEntity(info);
            }
            return true;
        }

        [HttpPost]
        public bool SaveDepositSchemeDetail(DepositDetail detail)
        {
           
            // Edits copy each posted field onto the stored row. LevelName is kept unchanged when
            // the posted value is null or the literal text "null".
            if (detail.ID == 0)
            {
                depositDetailService.InsertEntity(detail);
            }
            else
            {
                DepositDetail data = depositDetailService.FindOne(new List<Parameter>() { new Parameter() { Name = "ID", Operator = ConditionType.Equal, Value = detail.ID } }, null);
                data.Name = detail.Name;
                data.Scheme = detail.Scheme;
                data.Deposit = detail.Deposit;
                data.Present = detail.Present;
                data.LimitDate = detail.LimitDate;
                data.Score = detail.Score;
                if (detail.LevelName != "null" && detail.LevelName!=null)
                {
                    data.LevelName = detail.LevelName;
                }
                data.Sort = detail.Sort;
                data.Modify = detail.Modify;
                data.PresentModify = detail.PresentModify;
                depositDetailService.UpdateEntity(data);
            }
            return true;
        }
        /// <summary>
        /// Any positive detailID returns false without a lookup. Otherwise the result is true only
        /// when both names are non-empty and a detail with that Name already exists under that
        /// Scheme.
        /// </summary>
        public bool isSchemeDetailExist(string schemeName, string detailName, int detailID)
        {
            if (detailID > 0)
            {
                return false;
            }
            var result = false;
            if (!string.IsNullOrEmpty(schemeName) && !string.IsNullOrEmpty(detailName))
            {
                var ps = new List<Parameter>();
                ps.Add(new Parameter() { Name = "Name", Operator = ConditionType.Equal, Value = detailName });
                ps.Add(new Parameter() { Name = "Scheme", Operator = ConditionType.Equal, Value = schemeName });
                var deDetail=depositDetailService.FindOne(ps,null);
                if (deDetail != null)
                {
                    result = true;
                }
            }
            return result;
        }
        public ActionResult Rule()
        {
            return View();
        }

        public JsonResult GetRuleSchemes()
        {
            //获取计费方案
            List<RuleScheme> Schemes = ruleService.Find(null, null);

            return Json(Schemes, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// For each page row, unpacks the stored Option bytes into OptionData and attaches its
        /// details, newest ID first, with readable day names and start and stop times.
        /// </summary>
        public JsonResult FindPaginationForRule(SearchCondition sc)
        {
            Pagination<RuleScheme> ruleSchemes = ruleService.FindPagination(sc.PageIndex, sc.PageSize, null, new List<SortOrder> { new SortOrder { Name = "ID", Descending = true } });

            JavaScriptSerializer js = new JavaScriptSerializer();
            foreach (var item in ruleSchemes.Data)
            {
               // The Option bytes are decoded with Encoding.Default, matching how SaveRuleScheme
               // encodes them, then parsed as a ChainOption whose ChainOpt list is searched by
               // Name.
               var option= js.Deserialize<ChainOption>(System.Text.Encoding.Default.GetString(item.Option));
               List<OptionParameter> optParas = option.ChainOpt;
               item.Data = new OptionData();
               // Integer options are cast straight from the deserialized object. iMinFee and iUnit
               // go through ToString and double.Parse and are then divided by 100 to undo the
               // scaling in SaveRuleScheme, so a stored 150 becomes 1.5.
               item.Data.iCarry = (int)optParas.FirstOrDefault(o => o.Name == "iCarry").Value;
               item.Data.iFirstType = (int)optParas.FirstOrDefault(o => o.Name == "iFirstType").Value;
               item.Data.iHalfIgnore = (int)optParas.FirstOrDefault(o => o.Name == "iHalfIgnore").Value;
               item.Data.iIgnoreTime = (int)optParas.FirstOrDefault(o => o.Name == "iIgnoreTime").Value;
               item.Data.iMinFee = double.Parse(optParas.FirstOrDefault(o => o.Name == "iMinFee").Value.ToString()) / 100;
               item.Data.iRebate = (int)optParas.FirstOrDefault(o => o.Name == "iRebate").Value;
               item.Data.iUnit = double.Parse(optParas.FirstOrDefault(o => o.Name == "iUnit").Value.ToString()) / 100;

               item.Details = ruleDetailService.Find(new List<Parameter>() { new Parameter() { Name = "Scheme", Operator = ConditionType.Equal, Value = item.Scheme } }, new List<SortOrder> { new SortOrder { Name = "ID", Descending = true } });

               foreach (var detail in item.Details)
               {
                   // UseDays is a seven-bit mask running from bit 1 for Sunday up to bit 64 for
                   // Saturday, so a value of 3 yields Sunday and Monday joined by a space.
                   List<string> DayNames = new List<string>();
                   if ((detail.UseDays & 1) == 1)
                   {
                       DayNames.Add("星期日");
                   }
                   if ((detail.UseDays & 2) == 2)
                   {
                       DayNames.Add("星期一");
                   }
                   if ((detail.UseDays & 4) == 4)
                   {
                       DayNames.Add("星期二");
                   }
                   if ((detail.UseDays & 8) == 8)
                   {
                       DayNames.Add("星期三");
                   }
                   if ((detail.UseDays & 16) == 16)
                   {
                       DayNames.Add("星期四");
                   }
                   if ((detail.UseDays & 32) == 32)
                   {
                       DayNames.Add("星期五");
                   }
                   if ((detail.UseDays & 64) == 64)
                   {
                       DayNames.Add("星期六");
                   }
                   detail.DayNames = string.Join(" ",DayNames.ToArray());
                   detail.StartTime = GetTimeString(detail.StartSecond);
                   detail.StopTime = GetTimeString(detail.StopSecond);
               }
            }
            return Json(ruleSchemes, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Formats seconds as hh:mm:ss. Exactly 86400 becomes 86399 and shows as 23:59:59. Other
        /// values wrap modulo 86400, so 90000 gives 3600 and shows as 01:00:00, while 3725 shows as
        /// 01:02:05.
        /// </summary>
        public string GetTimeString(int totalSecond)
        {
            totalSecond = totalSecond == 86400 ? totalSecond - 1 : totalSecond % 86400;
            int hour = totalSecond / 3600;
            int minute = totalSecond % 3600 / 60;
            int second = totalSecond % 60;
            return string.Format("{0}:{1}:{2}", hour.ToString("00"), minute.ToString("00"), second.ToString("00"));
        }

        [HttpPost]
        public bool SaveRuleScheme(ViewRuleScheme vrs)
        {
            // A fresh RuleScheme is built with only ID, Scheme and Option, so an update writes
            // just those values from the posted view model.
            RuleScheme rs = new RuleScheme();
            rs.ID = vrs.ID;
            rs.Scheme = vrs.Scheme;
            ChainOption opt=new ChainOption();
            // iCarry is always written as 0. MinFee and Unit are stored multiplied by 100, so a
            // MinFee of 1.5 becomes 150, and FindPaginationForRule divides them back.
            opt.ChainOpt = new List<OptionParameter>() 
            { 
                new OptionParameter{ Name="iCarry" , DataType ="Integer", Value = 0 },
                new OptionParameter{ Name="iFirstType" , DataType ="Integer", Value = vrs.FirstType },
                new OptionParameter{ Name="iHalfIgnore" , DataType ="Integer", Value = vrs.HalfIgnore },
                new OptionParameter{ Name="iIgnoreTime" , DataType ="Integer", Value = vrs.IgnoreTime },
                new OptionParameter{ Name="iMinFee" , DataType ="Double", Value = vrs.MinFee * 100 },
                new OptionParameter{ Name="iRebate" , DataType ="Integer", Value = vrs.Rebate },
                new OptionParameter{ Name="iUnit" , DataType ="Double", Value = vrs.Unit * 100 } 
            };
            JavaScriptSerializer js = new JavaScriptSerializer();
            // The option list is kept as JSON text turned into bytes with Encoding.Default, and
            // FindPaginationForRule must decode it the same way.
            rs.Option = System.Text.Encoding.Default.GetBytes(js.Serialize(opt));
            if (rs.ID == 0)
            {
                ruleService.InsertEntity(rs);
            }
            else
            {
                ruleService.UpdateEntity(rs);
            }
            return true;
        }

        [HttpPost]
        public bool DeleteRuleScheme(int id)
        {
            // Details are found by the scheme's Scheme value, and each one is deleted before the
            // scheme row.
            var data = ruleService.FindOne(new List<Parameter>() { new Parameter() { Name = "ID", Operator = ConditionType.Equal, Value = id } }, null);


            var detail = ruleDetailService.Find(new List<Parameter>() { new Parameter() { Name = "Scheme", Operator = ConditionType.Equal, Value = data.Scheme } }, null);


            foreach (var item in detail)
            {
                ruleDetailService.DeleteEntity(item);
            }


            ruleService.DeleteEntity(data);

            return true;
        }

        [HttpPost]
        public bool DeleteRuleDetail(int id)
        {
            var detail = ruleDetailService.FindOne(new List<Parameter>() { new Parameter() { Name = "ID", Operator = ConditionType.Equal, Value = id } }, null);
            ruleDetailService.DeleteEntity(detail);
            return true;
        }

        /// <summary>
        /// Returns 2 without saving when the posted time slot clashes with another detail of the
        /// same Scheme and BoRate that shares at least one day bit. Otherwise it inserts or updates
        /// the detail and returns 0.
        /// </summary>
        [HttpPost]
        public int SaveRuleDetail(ViewRuleDetail vrd)
        {
            RuleDetail rd = new RuleDetail();
            rd.ID = vrd.ID;
            rd.Scheme = vrd.Scheme;
            rd.UseDays = vrd.UseDays;
            rd.StartSecond = vrd.StartSecond;
            rd.StopSecond = vrd.StopSecond;
            // Price is stored multiplied by 100, so 2.5 becomes 250.
            rd.Price = vrd.Price * 100;
            rd.BoRate = vrd.BoRate;
            List<int> srcUseDays = GetUseDays(rd.UseDays);
            var details = ruleDetailService.Find(new List<Parameter>() { new Parameter() { Name = "Scheme", Operator = ConditionType.Equal, Value = vrd.Scheme }, new Parameter() { Name = "BoRate", Operator = ConditionType.Equal, Value = vrd.BoRate } }, null);
            if (details != null && details.Count > 0)
            {
                foreach (var item in details)
                {
                    bool existDay = false;
                    // The row being edited is skipped so it never clashes with its own stored
                    // version.
                    if (item.ID == rd.ID)
                    {
                        continue;
                    }
                    // existDay turns true if the two masks share any day; for example, 3 and 6
                    // share Monday (2).
                    GetUseDays(item.UseDays).ForEach(o => { if (srcUseDays.Contains(o)) { existDay = true; } });
                    if (existDay)
                    {
                        // This check does not compare against the item's times at all, so an equal
                        // start and stop clashes with every row that shares a day.
                        if (rd.StartSecond == rd.StopSecond)///相同时间段返回2
                        {
                            return 2;
                        }
                        else if (rd.StopSecond < 86400)
                        {
                            // For a same-day slot, a clash occurs when the new start or stop falls
                            // strictly inside the existing slot, or when the new slot covers it.
                            // For example, 3600–7200 against 5400–9000 clashes because 7200 lies
                            // between 5400 and 9000.
                            if (rd.StartSecond < rd.StopSecond)
                            {
                                if ((rd.StartSecond > item.StartSecond && rd.StartSecond < item.StopSecond)
                                    || (rd.StopSecond > item.StartSecond && rd.StopSecond < item.StopSecond)
                                    || (rd.StartSecond <= item.StartSecond && rd.StopSecond >= item.StopSecond))
                                {
                                    return 2;
                                }
                            }
                            else
                            {
                                // A start after the stop marks a slot crossing midnight. It
                                // clashes unless it fits in the gap after the item's stop and
                                // before the item's start, and it always clashes when the item
                                // also crosses midnight. For example, 79200–3600 against
                                // 7200–72000 passes because 79200 ≥ 72000 and 3600 ≤ 7200.
                                if (!(rd.StartSecond >= item.StopSecond && rd.StopSecond <= item.StartSecond) || item.StartSecond > item.StopSecond)
                                {
                                    return 2;
                                }
                            }
                        }
                        else
                        {
                            // A stop of 86400 or more reaches into the next day. Such a slot
                            // clashes when it starts before the item's stop, when its stop minus
                            // 86400 passes the item's start, or when the item crosses midnight; a
                            // start above the stop always clashes.
                            if (rd.StartSecond < rd.StopSecond)
                            {
                                if ((rd.StartSecond < item.StopSecond || rd.StopSecond - 86400 > item.StartSecond || item.StartSecond > item.StopSecond))
                                {
                                    return 2;
                                }
                            }
                            else
                            {
                                return 2;
                            }

                        }
                    }
                }
            }
            // This point is reached only when no clash was found: ID 0 inserts, and any other ID
            // updates.
            if (rd.ID == 0)
            {
                ruleDetailService.InsertEntity(rd);
            }
            else
            {
                ruleDetailService.UpdateEntity(rd);
            }
            return 0;

        }

        /// <summary>
        /// Splits a mask into its set bits in ascending order, so 37 gives 1, 4 and 32; bits above
        /// 64 are ignored.
        /// </summary>
        public List<int> GetUseDays(int useDays)
        {
            List<int> iDays = new List<int>();
            if ((useDays & 1) == 1)
            {
                iDays.Add(1);
            }
            if ((useDays & 2) == 2)
            {
                iDays.Add(2);
            }
            if ((useDays & 4) == 4)
            {
                iDays.Add(4);
            }
            if ((useDays & 8) == 8)
            {
                iDays.Add(8);
            }
            if ((useDays & 16) == 16)
            {
                iDays.Add(16);
            }
            if ((useDays & 32) == 32)
            {
                iDays.Add(32);
            }
            if ((useDays & 64) == 64)
            {
                iDays.Add(64);
            }
            return iDays;
        }

    }


}
