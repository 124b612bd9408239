/*
 * Serves the member account pages and their JSON data endpoints. The service fields are resolved
 * through Global.GetInstance when the controller is constructed, and every action below draws on
 * them. The paging endpoints build a list of Parameter filters from the request, page through
 * centerService or onlineService sorted by ID descending, then enrich each row: they decrypt its
 * Account blob into a TAccount struct for display fields, and they sum the DES-decrypted present,
 * money and deposit records fetched by serial from computerService. The single-record endpoints do
 * the same enrichment and also build a per-bar detail list. The report endpoints hand their
 * filters straight to cashbook or reportService, and the view actions only copy query values into
 * ViewBag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Common;
using SyraZo.Models;
using System.Web.Caching;
using Newtonsoft.Json;


namespace SyraZo.Controllers
{
    public class MemberController : Controller
    {
        /// <summary>
        /// Each controller instance resolves its own service references through Global.GetInstance
        /// as it is constructed, so every action works with the instances obtained at that point.
        /// </summary>
        ICommonService<AccountCenter> centerService = Global.GetInstance<ICommonService<AccountCenter>>();
        ICommonService<AccountOnline> onlineService = Global.GetInstance<ICommonService<AccountOnline>>();
        ICommonService<AccountPresent> presentService = Global.GetInstance<ICommonService<AccountPresent>>();
        IAccountCenterReportService accountCenterReportService = Global.GetInstance<IAccountCenterReportService>();
        ICommonService<AccountDeposit> depositService = Global.GetInstance<ICommonService<AccountDeposit>>();
        IComputerService computerService = Global.GetInstance<IComputerService>();
        ICommonService<BarInfo> barService = Global.GetInstance<ICommonService<BarInfo>>();
        ICommonService<AccountMoney> moneyService = Global.GetInstance<ICommonService<AccountMoney>>();
        ICashBookService cashbook = Global.GetInstance<ICashBookService>();
        IReportService reportService = Global.GetInstance<IReportService>();

        //
        // GET: /Member/
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// 账目管理左侧的View
        /// </summary>
        /// <returns></returns>
        public ActionResult Account(string group)
        {
            // The group value is passed through unchanged for the view to use; it is not validated
            // here.
            ViewBag.GroupCode = group;
            return View();
        }


        public ActionResult Search()
        {
            return View();
        }

        /// <summary>
        /// A bool return from an MVC action is written to the response as its string form, so the
        /// client receives True or False as plain content.
        /// </summary>
        [HttpPost]
        public bool DeleteUserSerialID(string id)
        {
            // Both lookups match on _SerialID, not SerialID. The center row is read here, before
            // any deletion, so its CenterGuid is still in hand after DeleteMember runs.
            var userInfo = onlineService.FindOne(new List<Common.Parameter>() { new Common.Parameter() { Name = "_SerialID", Operator = Common.ConditionType.Equal, Value = id } }, new List<SortOrder>());
            var center = centerService.FindOne(new List<Common.Parameter>() { new Common.Parameter() { Name = "_SerialID", Operator = Common.ConditionType.Equal, Value = id } }, new List<SortOrder>());
            // A member with an online record for this serial is not deleted: the action returns
            // false and neither delete call is made.
            if(userInfo != null)
            {
                return false;
            }
                
            // Deletion is a two-step process. The member is first removed by serial, and then,
            // only if a center row was found, the CenterGuid-keyed delete runs as well.
            computerService.DeleteMember(id);
            if (center != null)
            {
                computerService.deleteMemberForYunMeng(center.CenterGuid);
            }
        return true;
        }

        [HttpPost]
        public bool DeleteOlineID(string id, string sbarCode,string linkGuid)
        {

            // The three values are forwarded unchanged. The action returns true whatever
            // DeleteOnlineMember does, because its result is not inspected.
            computerService.DeleteOnlineMember(id, sbarCode, linkGuid);
            return true;
        }

        [HttpPost]
        public bool DeleteUser(long id)
        {
            // Deletes center rows whose ID equals id and reports true unconditionally. A missing
            // ID therefore also yields true.
            centerService.DeleteEntity(new List<Common.Parameter>() { new Common.Parameter() { Name = "ID", Operator = Common.ConditionType.Equal, Value = id } });
            return true;
        }

        /// <summary>
        /// 账目管理天头分页
        /// name 为 姓名
        /// Card 为 证件号
        /// </summary>
        /// <param name="sc"></param>
        /// <returns></returns>
        public JsonResult FindPaginationForAccount(SearchCondition sc)
        {
            // Filters accumulate in lstPara and are handed to FindPagination together. Each
            // optional condition below adds its own Parameter only when its input is present.
            Pagination<AccountCenter> pg = null;
            List<Parameter> lstPara = new List<Parameter>();

            List<ViewAccount> listview = new List<ViewAccount>();
            // DateTime.MinValue means no bound was supplied, so CreateDate is only restricted on
            // the sides where a real time was given.
            if (sc.StartTime != DateTime.MinValue)
            {
                lstPara.Add(new Parameter() { Name = "CreateDate", Operator = Common.ConditionType.GreaterEqual, Value = sc.StartTime });
            }
            if (sc.EndTime != DateTime.MinValue)
            {
                lstPara.Add(new Parameter() { Name = "CreateDate", Operator = Common.ConditionType.LessEqual, Value = sc.EndTime });
            }
            if (!String.IsNullOrEmpty(sc.Name) || !String.IsNullOrEmpty(sc.Card))
            {
                // Matching by card suffix needs plain serials. So every account from GetAccount is
                // decrypted in memory, with trailing NUL characters stripped, before any
                // filtering. The decrypted value overwrites sSerialID on each returned object.
                computerService.GetAccount().ForEach(o =>
                {
                    o.sSerialID = Aes.Decrypt(o.sSerialID).Replace("\0","");
                    listview.Add(o);
                });
                if (!String.IsNullOrEmpty(sc.Card))
                {
                    // Suffix match on the decrypted serial. For example, Card "1234" matches a
                    // serial ending in "001234". The matching iAccountID values, as strings,
                    // become an InList filter on ID.
                    var accountIds = listview.Where(p => p.sSerialID.EndsWith(sc.Card)).Select(o => o.iAccountID.ToString()).ToList();
                    if (accountIds.Count() > 0)
                    {
                        List<object> values = new List<object>();
                        values.AddRange(accountIds);
                        lstPara.Add(new Parameter() { Name = "ID", Operator = Common.ConditionType.InList, Values = values });
                    }
                    else
                    {
                        // When no serial matches, a fixed-value SerialID equality filter is added
                        // in place of the ID list, so the card condition still narrows the query
                        // instead of being dropped.
                        lstPara.Add(new Parameter() { Name = "SerialID", Operator = Common.ConditionType.Equal, Value = "xxxxxx" });
                    }
                }
                if (!String.IsNullOrEmpty(sc.Name))
                {
                    // Name search loads every center row and decrypts each Account blob into
                    // TAccount to test sTrueName with Contains. Rows with a null Account are
                    // skipped by the short-circuit &&. If both Card and Name are given, two
                    // separate ID InList filters end up in lstPara.
                    var named = centerService.Find(null, null).Where(p => p.Account != null
                        && ((TAccount)Aes.BytesToStruct(Aes.Decrypt(p.Account, ""), typeof(TAccount))).nIdentityInfo.sTrueName.Contains(sc.Name)).Select(o => o.ID.ToString()).ToList();
                    if (named.Count() > 0)
                    {
                        List<object> values = new List<object>();
                        values.AddRange(named);
                        lstPara.Add(new Parameter() { Name = "ID", Operator = Common.ConditionType.InList, Values = values });
                    }
                    else
                    {
                        lstPara.Add(new Parameter() { Name = "SerialID", Operator = Common.ConditionType.Equal, Value = "xxxxxx" });
                    }
                }
            }
           
            // Code takes precedence over Group: when a bar code is given, the group is ignored. Of
            // the group values, 全部 adds no filter, 未分组 requires an empty GroupCode, and any other
            // value must equal GroupCode.
            if (!String.IsNullOrEmpty(sc.Code))
            {
                lstPara.Add(new Parameter() { Name = "BarCode", Operator = Common.ConditionType.Equal, Value = sc.Code });
            }
            else if (!String.IsNullOrEmpty(sc.Group) && sc.Group != "全部")
            {
                if (sc.Group == "未分组")
                {
                    lstPara.Add(new Parameter() { Name = "GroupCode", Operator = Common.ConditionType.IsEmpty });
                }
                else
                {
                    lstPara.Add(new Parameter() { Name = "GroupCode", Operator = Common.ConditionType.Equal, Value = sc.Group });
                }
            }
            // Newest rows come first because of the descending ID sort. Paging is applied by the
            // service to the filtered set.
            pg = centerService.FindPagination(sc.PageIndex, sc.PageSize, lstPara, new List<SortOrder>() { new SortOrder() { Name = "ID", Descending = true } });
            // The result copies the page metadata from pg but rebuilds Data, so only rows that
            // went through the enrichment loop are returned.
            var data = new Pagination<AccountCenter>();
            data.Data = new List<AccountCenter>();
            data.PageIndex = pg.PageIndex;
            data.PageSize = pg.PageSize;
            data.RecordCount = pg.RecordCount;
            
            foreach (var item in pg.Data)
            {
                int sumPresent = 0;
                // The three lookups use the stored SerialID, which is replaced with its display
                // form further down. Each record's amount is DES-decrypted, stripped of NUL
                // characters and parsed as int. For example, "50\0\0" and "20" sum to 70. Text
                // that is not an integer makes int.Parse throw, failing the whole request.
                var presents = computerService.GetPrents(item.SerialID);
                if (presents != null && presents.Count > 0)
                {
                    sumPresent = presents.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SPresent).Replace("\0", "")));
                }
                int sumMoney = 0;
                var moneys = computerService.GetMoney(item.SerialID);
                if (moneys != null && moneys.Count > 0)
                {
                    sumMoney = moneys.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SMoney).Replace("\0", "")));
                }
                int sumDeposit = 0;
                var Deposits = computerService.GetDeposit(item.SerialID);
                if (Deposits != null && Deposits.Count > 0)
                {
                    sumDeposit = Deposits.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SDeposit).Replace("\0", "")));
                }
                // The sums are assigned even when a list is null or empty, in which case they stay
                // 0.
                item.SumDeposit = sumDeposit;
                item.SumMoney = sumMoney;
                item.SumPresent = sumPresent;
                // Rows without an Account blob keep their stored fields; only the three sums are
                // filled for them.
                if (item.Account != null)
                {
                    var bytes = Aes.Decrypt(item.Account, "");
                    var acc = (TAccount)Aes.BytesToStruct(bytes, typeof(TAccount));

                    // StringSec is applied with 0 to the name and with 1 to the serial.
                    // TrueSerialID keeps _SerialID, so the client still has the stored serial
                    // after SerialID has been overwritten.
                    item.TrueName = StringData.StringSec(acc.nIdentityInfo.sTrueName, 0);
                    item.Cost = acc.iCost;
                    item.SerialID = StringData.StringSec(acc.sSerialID, 1);
                    item.Increase = acc.iIncrease;
                    item.TrueSerialID = item._SerialID;
                    item.ExtraFee = acc.iExtraFee;
                    item.Discount = acc.iDiscount;
                    item.Score = acc.iScore;
                }
               
                data.Data.Add(item);
            }
            return Json(data, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// 非完全匹配异常账目
        /// </summary>
        /// <param name="sc"></param>
        /// <returns></returns>
        public JsonResult FindPaginationForAccountUnUser(SearchCondition sc)
        {

            Pagination<AccountCenter> pg = null;
            List<Parameter> lstPara = new List<Parameter>();


            // The time range goes only to UnusualMember here, not to a CreateDate filter. The
            // serials it returns become an InList filter on SerialID.
            var clist = cashbook.UnusualMember(sc.StartTime, sc.EndTime);


            if(clist != null && clist.Count()>0)
            {
                List<object> values = new List<object>();
                values.AddRange(clist);
                lstPara.Add(new Parameter() { Name = "SerialID", Operator = Common.ConditionType.InList, Values = values });
            }
            else 
            {
                // With no serials returned, a fixed-value SerialID equality filter is used so the
                // query is still restricted.
                lstPara.Add(new Parameter() { Name = "SerialID", Operator = Common.ConditionType.Equal, Value ="xxxxxx" });
            }


            // Same Code-over-Group precedence as in FindPaginationForAccount.
            if (!String.IsNullOrEmpty(sc.Code))
            {
                lstPara.Add(new Parameter() { Name = "BarCode", Operator = Common.ConditionType.Equal, Value = sc.Code });
            }
            else if (!String.IsNullOrEmpty(sc.Group) && sc.Group != "全部")
            {
                if (sc.Group == "未分组")
                {
                    lstPara.Add(new Parameter() { Name = "GroupCode", Operator = Common.ConditionType.IsEmpty });
                }
                else
                {
                    lstPara.Add(new Parameter() { Name = "GroupCode", Operator = Common.ConditionType.Equal, Value = sc.Group });
                }
            }
            pg = centerService.FindPagination(sc.PageIndex, sc.PageSize, lstPara, new List<SortOrder>() { new SortOrder() { Name = "ID", Descending = true } });
            var data = new Pagination<AccountCenter>();
            data.Data = new List<AccountCenter>();
            data.PageIndex = pg.PageIndex;
            data.PageSize = pg.PageSize;
            data.RecordCount = pg.RecordCount;

            // The per-row enrichment is identical to FindPaginationForAccount. The sums are read
            // by the stored SerialID before it is replaced with its display form.
            foreach (var item in pg.Data)
            {
                int sumPresent = 0;
                var presents = computerService.GetPrents(item.SerialID);
                if (presents != null && presents.Count > 0)
                {
                    sumPresent = presents.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SPresent).Replace("\0", "")));
                }
                int sumMoney = 0;
                var moneys = computerService.GetMoney(item.SerialID);
                if (moneys != null && moneys.Count > 0)
                {
                    sumMoney = moneys.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SMoney).Replace("\0", "")));
                }
                int sumDeposit = 0;
                var Deposits = computerService.GetDeposit(item.SerialID);
                if (Deposits != null && Deposits.Count > 0)
                {
                    sumDeposit = Deposits.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SDeposit).Replace("\0", "")));
                }
                item.SumDeposit = sumDeposit;
                item.SumMoney = sumMoney;
                item.SumPresent = sumPresent;
                if (item.Account != null)
                {
                    var bytes = Aes.Decrypt(item.Account, "");
                    var acc = (TAccount)Aes.BytesToStruct(bytes, typeof(TAccount));

                    item.TrueName = StringData.StringSec(acc.nIdentityInfo.sTrueName, 0);
                    item.Cost = acc.iCost;
                    item.SerialID = StringData.StringSec(acc.sSerialID, 1);
                    item.Increase = acc.iIncrease;
                    item.TrueSerialID = item._SerialID;
                    item.ExtraFee = acc.iExtraFee;
                    item.Discount = acc.iDiscount;
                    item.Score = acc.iScore;
                }

                data.Data.Add(item);
            }
            return Json(data, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// 获取单个用户信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public JsonResult GetAccountCenter(long id)
        {
            // A null sort list is passed here, unlike the paging calls. When no row has this ID,
            // the response body is JSON null.
            var userInfo = centerService.FindOne(new List<Common.Parameter>() { new Common.Parameter() { Name = "ID", Operator = Common.ConditionType.Equal, Value = id } }, null);
            if (userInfo == null)
            {
                return Json(null, JsonRequestBehavior.AllowGet);
            }
             // If Account is null, serialID stays empty and the three lookups below are made with
             // an empty serial.
             string serialID = "";
            if(userInfo.Account != null)
            {
                // The stored serial is captured before SerialID is overwritten with its display
                // form, so the present, deposit and money lookups use the stored value.
                serialID = userInfo.SerialID;
                var acc = (TAccount)Aes.BytesToStruct(Aes.Decrypt(userInfo.Account, ""), typeof(TAccount));
                userInfo.Cost = acc.iCost;
                userInfo.Increase = acc.iIncrease;
                userInfo.ExtraFee = acc.iExtraFee;
                userInfo.Discount = acc.iDiscount;
                userInfo.Score = acc.iScore;
                userInfo.TrueName = StringData.StringSec(acc.nIdentityInfo.sTrueName, 0);
                userInfo.SerialID = StringData.StringSec(acc.sSerialID, 1);
                userInfo.IDType = acc.nIdentityInfo.sIDType;
                userInfo.IDNumber = StringData.StringSec(acc.nIdentityInfo.sIDNumber, 1);
                userInfo.Sex = acc.nIdentityInfo.sSex;
                userInfo.Birthday = acc.nIdentityInfo.sBirthday;
                userInfo.Nation = acc.nIdentityInfo.sNation;
                userInfo.Country = acc.nIdentityInfo.sCountry;
                userInfo.Address = acc.nIdentityInfo.sAddress;
                userInfo.Department = acc.nIdentityInfo.sDepartment;
            }
            // Each present record is turned into a view row with its decrypted amount, and that
            // amount is added onto the SumPresent value the entity already holds. The deposit and
            // money loops follow the same pattern.
            var presents =computerService.GetPrents(serialID).ToList();
            var presentViews = new List<AccountPresentView>();
            foreach (var item in presents)
            {
                int amount = int.Parse(DesHelper.DesDecrypt(item.SPresent).Replace("\0", ""));
                AccountPresentView ap = new AccountPresentView();
                ap.Present = amount;
                ap.BarCode = item.BarCode;
                ap.SerialID = item.SerialID;
                presentViews.Add(ap);
                userInfo.SumPresent += amount;
            }
            var deposits = computerService.GetDeposit(serialID).ToList();
            var depositViews = new List<AccountDepositView>();
            foreach (var item in deposits)
            {
                int amount = int.Parse(DesHelper.DesDecrypt(item.SDeposit).Replace("\0", ""));
                AccountDepositView ap = new AccountDepositView();
                ap.Deposit = amount;
                ap.BarCode = item.BarCode;
                ap.SerialID = item.SerialID;
                depositViews.Add(ap);
                userInfo.SumDeposit += amount;
            }
            var monies = computerService.GetMoney(serialID).ToList();
            var moneyViews = new List<AccountMoneyView>();
            foreach (var item in monies)
            {
                int amount = int.Parse(DesHelper.DesDecrypt(item.SMoney).Replace("\0", ""));
                AccountMoneyView ap = new AccountMoneyView();
                ap.Money = amount;
                ap.BarCode = item.BarCode;
                ap.SerialID = item.SerialID;
                moneyViews.Add(ap);
                userInfo.SumMoney += amount;
            }
            // The detail list is driven by deposits: one row per deposit record, with money and
            // present taken from the first record that has the same BarCode. For example, deposits
            // {A:100} with moneys {A:30, B:10} give one row, A, with deposit 100 and money 30; B
            // gets no row because it has no deposit.
            List<AccountDetail> details = new List<AccountDetail>();
            foreach (AccountDepositView depositView in depositViews)
            {
                AccountDetail detail = new AccountDetail();
                detail.BarCode = depositView.BarCode;
                detail.Deposit = depositView.Deposit;
                var found = moneyViews.Where(o => o.BarCode == depositView.BarCode).FirstOrDefault();
                if(found != null)
                {
                    detail.Money = found.Money;
                }
                var present = presentViews.Where(o => o.BarCode == depositView.BarCode).FirstOrDefault();
                if (present != null)
                {
                    detail.Present = present.Present;
                }
                details.Add(detail);
            }

            // The per-bar details are attached to the entity itself, so they are serialized
            // together with the account fields.
            userInfo.Accountdetail = details;

            return Json(userInfo, JsonRequestBehavior.AllowGet);
        }


        public JsonResult GetAccountBySerial(string serialID)
        {
            // Lookup is by SerialID equality. The sums below are read by the stored serial before
            // it is replaced with its display form.
            var userInfo = centerService.FindOne(new List<Common.Parameter>() { new Common.Parameter() { Name = "SerialID", Operator = Common.ConditionType.Equal, Value = serialID } }, null);
            int sumPresent = 0;
            var presents = computerService.GetPrents(userInfo.SerialID);
            if (presents != null && presents.Count > 0)
            {
                sumPresent = presents.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SPresent).Replace("\0", "")));
            }
            int sumMoney = 0;
            var moneys = computerService.GetMoney(userInfo.SerialID);
            if (moneys != null && moneys.Count > 0)
            {
                sumMoney = moneys.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SMoney).Replace("\0", "")));
            }
            int sumDeposit = 0;
            var Deposits = computerService.GetDeposit(userInfo.SerialID);
            if (Deposits != null && Deposits.Count > 0)
            {
                sumDeposit = Deposits.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SDeposit).Replace("\0", "")));
            }
 
            // Fills the same identity and account fields as GetAccountCenter, but no Money,
            // Deposit or Present struct values and no detail list.
            if (userInfo.Account != null)
            {
                var acc = (TAccount)Aes.BytesToStruct(Aes.Decrypt(userInfo.Account, ""), typeof(TAccount));
                
                userInfo.Cost = acc.iCost;
                userInfo.Increase = acc.iIncrease;
                userInfo.ExtraFee = acc.iExtraFee;
                userInfo.Discount = acc.iDiscount;
                userInfo.SerialID = StringData.StringSec(acc.sSerialID, 1);
                userInfo.Score = acc.iScore;
                userInfo.TrueName = StringData.StringSec(acc.nIdentityInfo.sTrueName, 0);
                userInfo.IDType = acc.nIdentityInfo.sIDType;
                userInfo.IDNumber = StringData.StringSec(acc.nIdentityInfo.sIDNumber, 1);
                userInfo.Sex = acc.nIdentityInfo.sSex;
                userInfo.Birthday = acc.nIdentityInfo.sBirthday;
                userInfo.Nation = acc.nIdentityInfo.sNation;
                userInfo.Country = acc.nIdentityInfo.sCountry;
                userInfo.Address = acc.nIdentityInfo.sAddress;
                userInfo.Department = acc.nIdentityInfo.sDepartment;
            }

            // Here the sums replace any existing values rather than being added onto them as in
            // GetAccountCenter.
            userInfo.SumDeposit = sumDeposit;
            userInfo.SumMoney = sumMoney;
            userInfo.SumPresent = sumPresent;

            return Json(userInfo, JsonRequestBehavior.AllowGet);
        }
       

        /// <summary>
        /// 在线人员 左侧 view
        /// </summary>
        /// <returns></returns>
        public ActionResult Online(string group)
        {
            // Like Account, this only hands the group value to the view.
            ViewBag.GroupCode = group;
            return View();
        }

        
        /// <summary>
        /// 在线人员 天头分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="group"></param>
        /// <param name="code"></param>
        /// <param name="card"></param>
        /// <returns></returns>
        public JsonResult FindPaginationForOnline(int pageIndex, int pageSize, string group, string code, string card)
        {
            Pagination<AccountOnline> pg = null;
            List<AccountOnline> listview = new List<AccountOnline>();
            List<Parameter> lstPara = new List<Parameter>();
            // Unlike the account search, Code and Group are independent here, so a bar code and a
            // group filter can apply together.
            if (!String.IsNullOrEmpty(code))
            {
                lstPara.Add(new Parameter() { Name = "BarCode", Operator = Common.ConditionType.Equal, Value = code });
            }
            // 未分组 requests rows with an empty GroupCode.
            if(group == "未分组")
            {
                lstPara.Add(new Parameter() { Name = "GroupCode", Operator = Common.ConditionType.IsEmpty,Value = code });
            }
            // Null, empty and 全部 add no group filter; any other value must equal GroupCode.
            if(!String.IsNullOrEmpty(group) && group != "全部" && group !="未分组")
            {
                lstPara.Add(new Parameter() { Name = "GroupCode", Operator = Common.ConditionType.Equal, Value = group });

            }
            // Every online record is loaded and its SerialID decrypted, with NUL characters
            // stripped, on each call, even when card is empty. The decrypted values are used only
            // for the suffix match below.
            onlineService.Find(null,null).ForEach(o => {
                o.SerialID = Aes.Decrypt(o.SerialID).Replace("\0","");
                listview.Add(o);
            });
            if (!String.IsNullOrEmpty(card))
            {
                // Rows whose decrypted serial ends with card give their IDs to an ID InList
                // filter. If none match, a fixed-value SerialID filter is added instead.
                var onlineIds = listview.Where(p => p.SerialID.EndsWith(card)).Select(o => o.ID.ToString()).ToList();
                if (onlineIds.Count() > 0)
                {
                    List<object> values = new List<object>();
                    values.AddRange(onlineIds);
                    lstPara.Add(new Parameter() { Name = "ID", Operator = Common.ConditionType.InList, Values = values });
                }
                else
                {
                    lstPara.Add(new Parameter() { Name = "SerialID", Operator = Common.ConditionType.Equal, Value = "xxxxxx" });
                }
            }
            
          
            
            pg = onlineService.FindPagination(pageIndex, pageSize, lstPara, new List<SortOrder>() { new SortOrder() { Name = "ID", Descending = true } });
            var data = new Pagination<AccountOnline>();
            data.Data = new List<AccountOnline>();
            data.PageIndex = pg.PageIndex;
            data.PageSize = pg.PageSize;
            data.RecordCount = pg.RecordCount;

            // _serialId is taken from each row before SerialID is replaced with its display form,
            // so the three lookups use the stored value.
            string _serialId = "";
            foreach (var item in pg.Data)
            {
                _serialId = item.SerialID;
                if (item.Account != null)
                {
                    var acc = (TAccount)Aes.BytesToStruct(Aes.Decrypt(item.Account, ""), typeof(TAccount));
                    item.TrueName = StringData.StringSec(acc.nIdentityInfo.sTrueName, 0);
                    item.SerialID = StringData.StringSec(acc.sSerialID, 1);
                    item.Cost = acc.iCost;
                    item.Increase = acc.iIncrease;
                    item.ExtraFee = acc.iExtraFee;
                    item.Discount = acc.iDiscount;
                    item.Score = acc.iScore;
                }



                // The sums start at 0 for every row and stay 0 when a list is null or empty.
                int sumPresent = 0;
                int sumMoney = 0;
                int sumDeposit = 0;

                var presents = computerService.GetPrents(_serialId);
                var moneys = computerService.GetMoney(_serialId);
                var Deposits = computerService.GetDeposit(_serialId);
                // Each amount is DES-decrypted, stripped of NUL characters and parsed as int
                // before summing. Non-integer text throws.
                if (presents != null && presents.Count > 0)
                {
                    sumPresent = presents.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SPresent).Replace("\0", "")));
                }

                if (moneys != null && moneys.Count > 0)
                {
                    sumMoney = moneys.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SMoney).Replace("\0", "")));
                }

                if (Deposits != null && Deposits.Count > 0)
                {
                    sumDeposit = Deposits.Sum(s => int.Parse(DesHelper.DesDecrypt(s.SDeposit).Replace("\0", "")));
                }
                item.SumDeposit = sumDeposit;
                item.SumMoney = sumMoney;
                item.SumPresent = sumPresent;
                data.Data.Add(item);
            }
                return Json(data, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// 获取单个用户信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public JsonResult GetAccountOnline(long id)
        {
            // Returns JSON null when no online row has this ID.
            var userInfo = onlineService.FindOne(new List<Common.Parameter>() { new Common.Parameter() { Name = "ID", Operator = Common.ConditionType.Equal, Value = id } }, null);
            if (userInfo == null)
            {
                return Json(null, JsonRequestBehavior.AllowGet);
            }
            string serialID = "";
            if (userInfo.Account != null)
            {
                // The stored serial is captured before the overwrite further down so that the
                // lookups use it. With no Account blob, the serial stays empty.
                serialID = userInfo.SerialID;
                var acc = (TAccount)Aes.BytesToStruct(Aes.Decrypt(userInfo.Account, ""), typeof(TAccount));
                userInfo.Cost = acc.iCost;
                // Unlike GetAccountCenter, the struct's own iMoney, iDeposit and iPresent are also
                // returned, alongside the sums built from the per-bar records.
                userInfo.Money = acc.iMoney;
                userInfo.Deposit = acc.iDeposit;
                userInfo.Present = acc.iPresent;
                userInfo.Increase = acc.iIncrease;
                userInfo.ExtraFee = acc.iExtraFee;
                userInfo.Discount = acc.iDiscount;
                userInfo.Score = acc.iScore;
                userInfo.TrueName = StringData.StringSec(acc.nIdentityInfo.sTrueName, 0);
                userInfo.SerialID = StringData.StringSec(acc.sSerialID, 1);
                userInfo.IDType = acc.nIdentityInfo.sIDType;
                userInfo.IDNumber = StringData.StringSec(acc.nIdentityInfo.sIDNumber, 1);
                userInfo.Sex = acc.nIdentityInfo.sSex;
                userInfo.Birthday = acc.nIdentityInfo.sBirthday;
                userInfo.Nation = acc.nIdentityInfo.sNation;
                userInfo.Country = acc.nIdentityInfo.sCountry;
                userInfo.Address = acc.nIdentityInfo.sAddress;
                userInfo.Department = acc.nIdentityInfo.sDepartment;
            }

            // Each record adds its decrypted amount onto the SumPresent, SumDeposit or SumMoney
            // already on the entity, and is also kept as a view row for the detail list.
            var presents = computerService.GetPrents(serialID).ToList();
            var presentViews = new List<AccountPresentView>();
            foreach (var item in presents)
            {
                int amount = int.Parse(DesHelper.DesDecrypt(item.SPresent).Replace("\0", ""));
                AccountPresentView ap = new AccountPresentView();
                ap.Present = amount;
                ap.BarCode = item.BarCode;
                ap.SerialID = item.SerialID;
                presentViews.Add(ap);
                userInfo.SumPresent += amount;
            }
            var deposits = computerService.GetDeposit(serialID).ToList();
            var depositViews = new List<AccountDepositView>();
            foreach (var item in deposits)
            {
                int amount = int.Parse(DesHelper.DesDecrypt(item.SDeposit).Replace("\0", ""));
                AccountDepositView ap = new AccountDepositView();
                ap.Deposit = amount;
                ap.BarCode = item.BarCode;
                ap.SerialID = item.SerialID;
                depositViews.Add(ap);
                userInfo.SumDeposit += amount;
            }
            var monies = computerService.GetMoney(serialID).ToList();
            var moneyViews = new List<AccountMoneyView>();
            foreach (var item in monies)
            {
                int amount = int.Parse(DesHelper.DesDecrypt(item.SMoney).Replace("\0", ""));
                AccountMoneyView ap = new AccountMoneyView();
                ap.Money = amount;
                ap.BarCode = item.BarCode;
                ap.SerialID = item.SerialID;
                moneyViews.Add(ap);
                userInfo.SumMoney += amount;
            }
            // One detail row per deposit record, with money and present matched by the first
            // record with the same BarCode. Bars with money or present but no deposit produce no
            // row.
            List<AccountDetail> details = new List<AccountDetail>();
            foreach (AccountDepositView depositView in depositViews)
            {
                AccountDetail detail = new AccountDetail();
                detail.BarCode = depositView.BarCode;
                detail.Deposit = depositView.Deposit;
                var found = moneyViews.Where(o => o.BarCode == depositView.BarCode).FirstOrDefault();
                if (found != null)
                {
                    detail.Money = found.Money;
                }
                var present = presentViews.Where(o => o.BarCode == depositView.BarCode).FirstOrDefault();
                if (present != null)
                {
                    detail.Present = present.Present;
                }
                details.Add(detail);
            }

            userInfo.Accountdetail = details;

            return Json(userInfo, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// 会员统计报表左侧 view
        /// </summary>
        /// <returns></returns>
        public ActionResult NewMember(string group, string StartTime, string EndTime,string sda,string eda)
        {
            // Dates are normalized to yyyy-MM-dd for the view. Text that DateTime.Parse cannot
            // read throws FormatException.
            if (!String.IsNullOrEmpty(StartTime))
            {
                ViewBag.StartTime = DateTime.Parse(StartTime).ToString("yyyy-MM-dd");
            }
            if (!String.IsNullOrEmpty(EndTime))
            {
                ViewBag.EndTime = DateTime.Parse(EndTime).ToString("yyyy-MM-dd");
            }
            ViewBag.GroupCode = group;
            // sda and eda are set in ViewBag only when non-empty, so the view sees them as absent
            // otherwise.
            if (!String.IsNullOrEmpty(sda))
            {
                ViewBag.sda = sda;
            }
            if (!String.IsNullOrEmpty(eda))
            {
                ViewBag.eda = eda;
            }
            return View();
        }

        /// <summary>
        /// 会员统计报表 天头分页
        /// </summary>
        /// <param name="sc"></param>
        /// <param name="sda"></param>
        /// <param name="eda"></param>
        /// <returns></returns>
        public JsonResult FindPaginationForNewMember(SearchCondition sc, string sda, string eda)
        {

            // TryParse leaves 0 when sda or eda is null or not an integer. For example, sda "abc"
            // and eda "30" pass the range 0 to 30.
            int start = 0;
            int end = 0;
            int.TryParse(sda, out start);
            int.TryParse(eda, out end);
            // The statistics come back as one full list: PageIndex and PageSize are not applied
            // here.
            List<AccountCenterReportItem> list = cashbook.GetAccountCenterStatistics(sc.Group, sc.Code, sc.StartTime, sc.EndTime, start, end);
            return Json(list, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 账目 来往信息
        /// card 证件号根据selserialid(Serialid)进去
        /// 
        /// </summary>
        /// <param name="sc"></param>
        /// <param name="card"></param>
        /// <returns></returns>
        public JsonResult FindPaginationForMemberCashLog(SearchCondition sc, string card)
        {

            // In form-encoded query strings '+' decodes to a space, so replacing spaces restores a
            // card value that contained '+'. card must not be null, or Replace throws.
            List<CashBookItem> items = cashbook.AccountLogName(card.Replace(' ', '+'), sc.StartTime, sc.EndTime);
            return Json(items, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 会员统计报表详细 左侧 view
        /// </summary>
        /// <returns></returns>
        public ActionResult NewMemberDetailList(SearchCondition sc,string startspan,string endspan)
        {
            // The search values are passed to the view unchanged. startspan and endspan are stored
            // under the sda and eda names that NewMember also uses.
            ViewBag.Code = sc.Code;
            ViewBag.StartTime = sc.StartTime;
            ViewBag.EndTime = sc.EndTime;
            if(!String.IsNullOrEmpty(startspan))
            {
            ViewBag.sda = startspan;
            }
            if (!String.IsNullOrEmpty(endspan))
            {
                ViewBag.eda = endspan;
            }
            return View();
        }

        /// <summary>
        /// 会员统计报表详细 天头分页
        /// </summary>
        /// <param name="sc"></param>
        /// <param name="sda"></param>
        /// <param name="eda"></param>
        /// <param name="UserName"></param>
        /// <returns></returns>
        public JsonResult FindPaginationForNewMemberDetailList(SearchCondition sc,string sda,string eda,string UserName)
        {
            List<Parameter> lstPara = new List<Parameter>();
            // All bars are loaded once so that each report row's bar code can be swapped for the
            // bar name after paging.
            var bars = barService.Find(null, null);
            if (!String.IsNullOrEmpty(sc.Code))
            {
                lstPara.Add(new Parameter() { Name = "BarCode", Operator = Common.ConditionType.Equal, Value = sc.Code });
            }
            // As elsewhere, DateTime.MinValue leaves that side of the CreateDate range unbounded.
            if (sc.StartTime != DateTime.MinValue)
            {
                lstPara.Add(new Parameter() { Name = "CreateDate", Operator = Common.ConditionType.GreaterEqual, Value = sc.StartTime });
            }
            if (sc.EndTime != DateTime.MinValue)
            {
                lstPara.Add(new Parameter() { Name = "CreateDate", Operator = Common.ConditionType.LessEqual, Value = sc.EndTime });
            }
            if (!String.IsNullOrEmpty(UserName))
            {

                // UserName is a substring filter (Contains), not an exact match.
                lstPara.Add(new Parameter() { Name = "UserName", Operator = Common.ConditionType.Contains, Value = UserName });
            }
            var pg = accountCenterReportService.FindPagination(sc.PageIndex, sc.PageSize, lstPara, new List<SortOrder>() { new SortOrder() { Name = "ID", Descending = true } });
            pg.Data.ForEach(o =>
            {
                // Each row's BarCode is replaced by the Name of the first bar whose Code matches,
                // or kept as-is when none matches. For example, BarCode "B01" with a bar whose
                // Code is "B01" and Name is "North" becomes "North".
                o.BarCode = bars.Where(k => k.Code == o.BarCode).FirstOrDefault()?.Name ?? o.BarCode;
            });
            return Json(pg, JsonRequestBehavior.AllowGet);
            
        }


        /// <summary>
        /// 充值记录统计 left view
        /// </summary>
        /// <param name="group"></param>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <returns></returns>
        public ActionResult ChargeMember(string group, string StartTime, string EndTime)
        {
            // Same date normalization as NewMember: non-empty values are parsed and reformatted as
            // yyyy-MM-dd, and unparsable text throws.
            if (!String.IsNullOrEmpty(StartTime))
            {
                ViewBag.StartTime = DateTime.Parse(StartTime).ToString("yyyy-MM-dd");
            }
            if (!String.IsNullOrEmpty(EndTime))
            {
                ViewBag.EndTime = DateTime.Parse(EndTime).ToString("yyyy-MM-dd");
            }
            ViewBag.GroupCode = group;
            return View();
        }

        /// <summary>
        /// 充值记录统计详细
        /// </summary>
        /// <param name="sc"></param>
        /// <returns></returns>
        public ActionResult ChargeMemberList(SearchCondition sc)
        {
            // Passes the search values to the detail view without formatting them.
            ViewBag.Code = sc.Code;
            ViewBag.StartTime = sc.StartTime;
            ViewBag.EndTime = sc.EndTime;
            return View();
        }

        /// <summary>
        /// 充值记录统计 天头：每天按金额段的充值次数与金额
        /// </summary>
        /// <param name="sc"></param>
        /// <returns></returns>
        public JsonResult FindPaginationForChargeMember(SearchCondition sc)
        {
            // Grouping, bar code and time range go straight to RechargeStatistics, and its list is
            // returned without paging.
            List<ChargeItem> list = reportService.RechargeStatistics(sc.Group, sc.Code, sc.StartTime, sc.EndTime);
            return Json(list, JsonRequestBehavior.AllowGet);
        }


        public JsonResult GetUserInfo(string idNumber)
        {
            // Lookup is by SerialID equality against the idNumber argument.
            List<Common.Parameter> lstPara = new List<Parameter>();
            lstPara.Add(new Parameter() { Name = "SerialID", Operator = Common.ConditionType.Equal, Value = idNumber });
            var model = centerService.FindOne(lstPara, null);
            var userModel = new UserInfo();
            // A result is built only when the row exists and has an Account blob; otherwise the
            // body is JSON null.
            if (model != null && model.Account != null)
            {
                var bytes = Aes.Decrypt(model.Account, "");
                var acc = (TAccount)Aes.BytesToStruct(bytes, typeof(TAccount));
                userModel.barCode = model.BarCode;
                // Unlike the other endpoints, trueName and idNumber are the raw struct strings,
                // with no StringSec applied.
                userModel.trueName = acc.nIdentityInfo.sTrueName;
                userModel.levelName = model.LevelName;
                userModel.createDate = model.CreateDate.ToString("yyyy-MM-dd HH:mm:ss");
                userModel.idNumber = acc.sSerialID;

                // DenyGet means MVC throws InvalidOperationException if this JSON is returned to a
                // GET request, so callers must use another verb such as POST.
                return Json(userModel, JsonRequestBehavior.DenyGet);
            }
            else
            {
                return Json(null, JsonRequestBehavior.DenyGet);

            }
        }
    }
}
