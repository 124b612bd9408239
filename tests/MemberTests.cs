/*
 * Checks MemberController's member searches, per-venue account details, deletion and statistics
 * against the test database. Before each test, the constructor empties the member, amount, online,
 * upload, report, log and cash-book tables. It then adds venues B1 in group G1 and B2 in group G2.
 * Members and their per-venue amounts come from the Members helper, and Data unwraps the
 * JsonResult each action returns. The statistics test also runs the scheduled upload jobs, waiting
 * on each so its rows exist before the next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyraZo.Center.Web.App_Start;
using SyraZo.Common;
using SyraZo.Controllers;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Models;
using Xunit;

namespace SyraZo.Tests
{
    [Collection("database")]
    public class MemberTests
    {
        private const string Zhang = "350102199001011234";
        private const string Li = "350102198001015678";
        private readonly MemberController controller = new MemberController();

        public MemberTests()
        {
            Database.Clear("tAccountCenter", "tAccountPresent", "tAccountMoney", "tAccountDeposit", "tAccountOnline", "tUploadYumWeb",
                "tAccountReport", "tAccountLog", "tComputerLog", "tCashBook", "tBarInfo");
            var bars = Global.GetInstance<IBarInfoService>();
            bars.InsertEntity(new BarInfo { Code = "B1", Name = "一号店", GroupCode = "G1" });
            bars.InsertEntity(new BarInfo { Code = "B2", Name = "二号店", GroupCode = "G2" });
        }

        private static T Data<T>(System.Web.Mvc.JsonResult result)
        {
            return (T)result.Data;
        }

        [Fact]
        public void AccountsAreFoundByCardSuffixWithDecryptedSums()
        {
            AccountCenter zhang = Members.Add(Zhang, "张三丰", "B1", "G1", DateTime.Today);
            Members.Add(Li, "李四", "B2", "G2", DateTime.Today);
            // AddAmounts takes present, money and deposit in that order, so across B1 and B2 the
            // sums are 5+3=8, 100+40=140 and 20+0=20.
            Members.AddAmounts(zhang, "B1", 5, 100, 20);
            Members.AddAmounts(zhang, "B2", 3, 40, 0);

            // Only the member whose card ends in 1234 matches this suffix.
            var page = Data<Pagination<AccountCenter>>(controller.FindPaginationForAccount(new SearchCondition { PageIndex = 1, PageSize = 10, Card = "1234" }));
            AccountCenter found = page.Data.Single();
            Assert.Equal(1, page.RecordCount);
            Assert.Equal(8, found.SumPresent);
            Assert.Equal(140, found.SumMoney);
            Assert.Equal(20, found.SumDeposit);
            Assert.Equal("张*丰", found.TrueName);
            // SerialID comes back masked, while TrueSerialID carries the stored card id.
            Assert.Equal("3501**********1234", found.SerialID);
            Assert.Equal("U1234", found.TrueSerialID);
            Assert.Equal(300, found.Cost);

            Assert.Empty(Data<Pagination<AccountCenter>>(controller.FindPaginationForAccount(new SearchCondition { PageIndex = 1, PageSize = 10, Card = "9999" })).Data);
            // A name filter alone finds the two-character name, masked to its first character and
            // a star; with a card filter as well both must match, so nothing is found.
            Assert.Equal(new[] { "李*" }, Data<Pagination<AccountCenter>>(controller.FindPaginationForAccount(new SearchCondition { PageIndex = 1, PageSize = 10, Name = "李" })).Data.Select(a => a.TrueName));
            Assert.Empty(Data<Pagination<AccountCenter>>(controller.FindPaginationForAccount(new SearchCondition { PageIndex = 1, PageSize = 10, Name = "李", Card = "1234" })).Data);
            Assert.Equal(new[] { "B2" }, Data<Pagination<AccountCenter>>(controller.FindPaginationForAccount(new SearchCondition { PageIndex = 1, PageSize = 10, Group = "G2" })).Data.Select(a => a.BarCode));
            // Group 全部 applies no group filter, so both members created today are counted.
            Assert.Equal(2, Data<Pagination<AccountCenter>>(controller.FindPaginationForAccount(new SearchCondition { PageIndex = 1, PageSize = 10, Group = "全部", StartTime = DateTime.Today })).RecordCount);
        }

        [Fact]
        public void AccountDetailsAreGivenPerVenue()
        {
            AccountCenter zhang = Members.Add(Zhang, "张三丰", "B1", "G1", DateTime.Today);
            Members.AddAmounts(zhang, "B1", 0, 100, 20);
            Members.AddAmounts(zhang, "B2", 3, 0, 10);

            // The lookup by stored serial sums the deposits of both venues, 20+10=30.
            Assert.Equal(30, Data<AccountCenter>(controller.GetAccountBySerial(zhang.SerialID)).SumDeposit);
            var account = Data<AccountCenter>(controller.GetAccountCenter(zhang.ID));
            // One row per venue, written as bar/money/present/deposit: B1's call gave present 0,
            // money 100 and deposit 20, and B2's gave present 3, money 0 and deposit 10.
            Assert.Equal(new[] { "B1/100/0/20", "B2/0/3/10" }, account.Accountdetail.OrderBy(d => d.BarCode).Select(d => d.BarCode + "/" + d.Money + "/" + d.Present + "/" + d.Deposit));
            Assert.Equal(30, account.SumDeposit);
            Assert.Equal("3501**********1234", account.IDNumber);
        }

        [Fact]
        public void AMemberIsDeletedAndQueuedForTheCloudOnlyWhenNotOnline()
        {
            AccountCenter zhang = Members.Add(Zhang, "张三丰", "B1", "G1", DateTime.Today);
            Members.AddAmounts(zhang, "B1", 5, 100, 20);
            var online = Global.GetInstance<ICommonService<AccountOnline>>();
            // The member is online at B1 under link L1, which blocks deletion.
            online.InsertEntity(new AccountOnline { SerialID = zhang.SerialID, _SerialID = "U1234", UseBarCode = "B1", BarCode = "B1", LinkGuid = "L1" });

            // While the member is online, deletion is refused and the account row stays.
            Assert.False(controller.DeleteUserSerialID("U1234"));
            Assert.NotNull(Global.GetInstance<ICommonService<AccountCenter>>().FindOne(null));

            // Removing the online row by card, venue and link unblocks deletion.
            Assert.True(controller.DeleteOlineID("U1234", "B1", "L1"));
            Assert.Empty(online.Find());
            // Deletion removes the account, its money rows and the rows GetPrents returns for the
            // serial. It also queues one TMember upload record with the delete flag set.
            Assert.True(controller.DeleteUserSerialID("U1234"));
            Assert.Empty(Global.GetInstance<ICommonService<AccountCenter>>().Find());
            Assert.Empty(Global.GetInstance<ICommonService<AccountMoney>>().Find());
            Assert.Empty(Global.GetInstance<IComputerService>().GetPrents(zhang.SerialID));
            Assert.Equal(1, Database.Count("select count(*) from tUploadYumWeb where sDataType = 'TMember' and sGuid = @p0 and iDelFlag = 1", "guid-" + Zhang));
            // Deleting a card that is already gone still reports success.
            Assert.True(controller.DeleteUserSerialID("U1234"));
        }

        [Fact]
        public void OnlineMembersAreFoundByCardSuffixAndGroup()
        {
            var online = Global.GetInstance<ICommonService<AccountOnline>>();
            // Only the first online row carries an account blob.
            online.InsertEntity(new AccountOnline { SerialID = Crypto.AesText(Zhang), _SerialID = "U1234", UseBarCode = "B1", BarCode = "B1", GroupCode = "G1", Account = Members.AccountBlob(Zhang, "张三丰", 300) });
            online.InsertEntity(new AccountOnline { SerialID = Crypto.AesText(Li), _SerialID = "U5678", UseBarCode = "B2", BarCode = "B2", GroupCode = "G2" });

            // Arguments are page, size, group, a filter left null throughout, and the card suffix.
            var byCard = Data<Pagination<AccountOnline>>(controller.FindPaginationForOnline(1, 10, null, null, "1234"));
            Assert.Equal("张*丰", byCard.Data.Single().TrueName);
            Assert.Equal(11, Data<AccountOnline>(controller.GetAccountOnline(byCard.Data[0].ID)).Money);
            // Group 全部 lists both rows, and G2 lists only B2's.
            Assert.Equal(2, Data<Pagination<AccountOnline>>(controller.FindPaginationForOnline(1, 10, "全部", null, null)).RecordCount);
            Assert.Equal("U5678", Data<Pagination<AccountOnline>>(controller.FindPaginationForOnline(1, 10, "G2", null, null)).Data.Single()._SerialID);
            Assert.Empty(Data<Pagination<AccountOnline>>(controller.FindPaginationForOnline(1, 10, null, null, "0000")).Data);
        }

        [Fact]
        public void UnusualAccountsAndChargesAreListed()
        {
            AccountCenter zhang = Members.Add(Zhang, "张三丰", "B1", "G1", DateTime.Today);
            Members.Add(Li, "李四", "B2", "G2", DateTime.Today);
            // One account-log row at B1 and one machine session at B2, both on the day searched,
            // are tied to the first member only.
            Database.Execute("insert into tAccountLog (sSerialID, sBarCode, tDateTime) values (@p0, 'B1', '2024-03-01 10:00:00')", zhang.SerialID);
            Database.Execute("insert into tComputerLog (sSerialID, sBarCode, dtStartTime) values (@p0, 'B2', '2024-03-01 12:00:00')", zhang.SerialID);
            var range = new SearchCondition { PageIndex = 1, PageSize = 10, StartTime = new DateTime(2024, 3, 1), EndTime = new DateTime(2024, 3, 1) };

            // Only that member is listed as unusual, and narrowing to venue B2 leaves nothing.
            var unusual = Data<Pagination<AccountCenter>>(controller.FindPaginationForAccountUnUser(range));
            Assert.Equal("张*丰", unusual.Data.Single().TrueName);
            range.Code = "B2";
            Assert.Empty(Data<Pagination<AccountCenter>>(controller.FindPaginationForAccountUnUser(range)).Data);

            Database.Execute("insert into tCashBook (sBarCode, iOperType, iCash, sObjDes, tDateTime) values ('B1', 1, 50, 'ab+c/d', '2024-03-01 09:00:00')");
            // The cash-book search restores '+' from the space, so 'ab c/d' finds the row stored
            // as 'ab+c/d'.
            Assert.Equal(50, Data<List<CashBookItem>>(controller.FindPaginationForMemberCashLog(range, "ab c/d")).Single().Cash);
        }

        [Fact]
        public void MemberStatisticsCountEachCardOnceAfterTheJobs()
        {
            Members.Add(Zhang, "张三丰", "B1", "G1", DateTime.Today.AddDays(-10));
            // Execute returns a task, and waiting on it makes the job's rows exist before the next
            // step.
            new OldMemberUploadJob().Execute(null).Wait();
            Members.Add(Li, "李四", "B1", "G1", DateTime.Today.AddDays(-1).AddHours(9));
            Members.Add("350102197001010000", "王五", "B2", "G2", DateTime.Today);
            Database.Execute("update tAccountCenter set sUserName = 'cashier' where _sSerialID = 'U5678'");
            // Each job runs more than once, yet tAccountReport ends with two rows: the two B1
            // members, each counted once, and none for the member added today at B2.
            new OldMemberUploadJob().Execute(null).Wait();
            new YestodayMemberUploadJob().Execute(null).Wait();
            new YestodayMemberUploadJob().Execute(null).Wait();
            Assert.Equal(2, Database.Count("select count(*) from tAccountReport"));

            // Venue B2 is still listed, with a count of 0.
            var counts = Data<List<AccountCenterReportItem>>(controller.FindPaginationForNewMember(new SearchCondition(), null, null));
            Assert.Equal(new[] { "B1/一号店/2", "B2/二号店/0" }, counts.OrderBy(i => i.BarCode).Select(i => i.BarCode + "/" + i.BarName + "/" + i.CountNum));
            // Limited to yesterday at B1, only the member added yesterday at 09:00 is counted.
            var yesterday = new SearchCondition { Code = "B1", PageIndex = 1, PageSize = 10, StartTime = DateTime.Today.AddDays(-1), EndTime = DateTime.Today };
            Assert.Equal(1, Data<List<AccountCenterReportItem>>(controller.FindPaginationForNewMember(yesterday, null, null)).Single(i => i.BarCode == "B1").CountNum);

            var details = Data<Pagination<AccountCenterReport>>(controller.FindPaginationForNewMemberDetailList(new SearchCondition { Code = "B1", PageIndex = 1, PageSize = 10 }, null, null, null));
            Assert.Equal(2, details.RecordCount);
            // Detail rows show the venue name in place of the bar code.
            Assert.All(details.Data, r => Assert.Equal("一号店", r.BarCode));
            Assert.Equal(new[] { "3501**********1234", "3501**********5678" }, details.Data.Select(r => r.SerialIDDes).OrderBy(s => s));
            // The last argument matches part of the cashier name set above.
            var byCashier = Data<Pagination<AccountCenterReport>>(controller.FindPaginationForNewMemberDetailList(new SearchCondition { PageIndex = 1, PageSize = 10 }, null, null, "cash"));
            Assert.Equal("cashier", byCashier.Data.Single().UserName);
            Database.Execute("insert into tAccountReport (sBarCode, sSerialID) values ('B9', 'x')");
            // A report row whose bar code matches no venue keeps the raw code.
            Assert.Equal("B9", Data<Pagination<AccountCenterReport>>(controller.FindPaginationForNewMemberDetailList(new SearchCondition { Code = "B9", PageIndex = 1, PageSize = 10 }, null, null, null)).Data.Single().BarCode);
        }
    }
}
