/*
 * Checks the cash book, member, computer-fee and usage report queries against rows written through
 * the services or by SQL. Before each test the constructor resets the report tables and files
 * venues B1, B2 and B3. The tests then pin down how the group and code filters combine: a code
 * wins over a group, "全部" filters nothing, and "未分组" takes venues on file whose group is empty or
 * null. Default dates lift the date bounds, and several queries return null rather than an empty
 * list when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Castle.ActiveRecord;
using NHibernate;
using SyraZo.Common;
using SyraZo.Controllers;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Models;
using Xunit;

namespace SyraZo.Tests
{
    /// <summary>
    /// The cash book and report queries on rows of three venues: B1 in group G1, B2 in G2, B3 with an empty
    /// group, and cash booked at B9, a venue that is not on file.
    /// </summary>
    [Collection("database")]
    public class ReportTests
    {
        /// <summary>
        /// As an end date, March2 still takes cash booked at 23:30 that day, so the cash book
        /// treats its end as a whole day.
        /// </summary>
        private static readonly DateTime March1 = new DateTime(2024, 3, 1);
        private static readonly DateTime March2 = new DateTime(2024, 3, 2);

        /// <summary>
        /// xUnit builds a new instance per test, so this runs before each one. B3 gets an empty
        /// group while later tests add B4 with none, which covers both forms of an ungrouped venue.
        /// </summary>
        public ReportTests()
        {
            // Clears every table any of these tests writes, so no rows carry over between tests in
            // the shared "database" collection.
            Database.Clear("tBarInfo", "tCashBook", "tAccountReport", "tAccountCenter", "tAccountLog", "tComputerLog", "ComputerStatisticsHistory", "OnlineStatisticsHistory");
            var bars = Global.GetInstance<IBarInfoService>();
            bars.InsertEntity(new BarInfo { Code = "B1", Name = "一号店", GroupCode = "G1" });
            bars.InsertEntity(new BarInfo { Code = "B2", Name = "二号店", GroupCode = "G2" });
            bars.InsertEntity(new BarInfo { Code = "B3", Name = "三号店", GroupCode = "" });
        }

        /// <summary>
        /// Joins group, code, name, operation type and cash with slashes. An empty group gives a
        /// leading slash, and a venue not on file gets an empty name, as in "/B9//0/9".
        /// </summary>
        private static string Describe(CashBookItem i)
        {
            return string.Format("{0}/{1}/{2}/{3}/{4}", i.GroupCode, i.BarCode, i.BarName, i.OperType, i.Cash);
        }

        [Fact]
        public void CashIsSummedPerVenueAndOperationWithinWholeDays()
        {
            var service = Global.GetInstance<ICashBookService>();
            service.InsertEntity(new CashBook { BarCode = "B1", OperType = 0, Cash = 100, DateTime = March1.AddHours(10), UserName = "u1" });
            // B1's OperType 0 rows at 10:00 on March 1 and 23:30 on March 2 both fall in range and
            // add to 150. The 1000 booked three days later falls outside.
            service.InsertEntity(new CashBook { BarCode = "B1", OperType = 0, Cash = 50, DateTime = March2.AddHours(23.5), UserName = "u1" });
            // This OperType 1 charge carries ObjDes S1, which AccountLogName looks up below.
            service.InsertEntity(new CashBook { BarCode = "B1", OperType = 1, Cash = 30, DateTime = March2, UserName = "u2", ObjDes = "S1" });
            service.InsertEntity(new CashBook { BarCode = "B2", OperType = 0, Cash = 200, DateTime = March2, UserName = "u3" });
            service.InsertEntity(new CashBook { BarCode = "B3", OperType = 0, Cash = 7, DateTime = March2, UserName = "u4" });
            // B9 has no BarInfo row, yet its cash still shows in the all-venues result with empty
            // group and name.
            service.InsertEntity(new CashBook { BarCode = "B9", OperType = 0, Cash = 9, DateTime = March2, UserName = "u5" });
            service.InsertEntity(new CashBook { BarCode = "B1", OperType = 0, Cash = 1000, DateTime = March2.AddDays(3), UserName = "u1" });

            // Ordinal ordering puts the leading-slash rows ahead of the G rows whatever the
            // culture.
            Assert.Equal(new[] { "/B3/三号店/0/7", "/B9//0/9", "G1/B1/一号店/0/150", "G1/B1/一号店/1/30", "G2/B2/二号店/0/200" },
                service.GetCashBookStatistics("全部", null, March1, March2).Select(Describe).OrderBy(s => s, StringComparer.Ordinal));
            Assert.Equal(new[] { "G1/B1/一号店/0/150", "G1/B1/一号店/1/30" }, service.GetCashBookStatistics("G1", null, March1, March2).Select(Describe));
            // B9 is left out, so "未分组" means a venue on file with no group, not one missing from
            // BarInfo.
            Assert.Equal(new[] { "/B3/三号店/0/7" }, service.GetCashBookStatistics("未分组", null, March1, March2).Select(Describe));
            // The B2 code overrides the G1 group, so B2's row comes back even though B2 belongs to
            // G2.
            Assert.Equal(new[] { "G2/B2/二号店/0/200" }, service.GetCashBookStatistics("G1", "B2", March1, March2).Select(Describe));
            // Default dates lift both bounds: 100 + 50 + 30 + 1000 = 1180 for B1.
            Assert.Equal(1180, service.GetCashBookStatistics(null, "B1", default(DateTime), default(DateTime)).Sum(i => i.Cash));
            // A start after every row with a default end matches nothing, and the result is null.
            Assert.Null(service.GetCashBookStatistics(null, null, March2.AddDays(10), default(DateTime)));

            // Sums per venue and user. u2's OperType 1 charge of 30 does not show, and u1 at B1
            // gets 100 + 50 = 150.
            Assert.Equal(new[] { "B1/u1/150", "B2/u3/200", "B3/u4/7", "B9/u5/9" },
                service.GetCashBookStatisticsByCash(null, March1, March2).Select(i => i.BarCode + "/" + i.UserName + "/" + i.Cash).OrderBy(s => s));
            // Without dates the 1000 row joins in, giving 1150, and the item carries the venue's
            // name.
            Assert.Equal(new[] { "一号店/u1/1150" }, service.GetCashBookStatisticsByCash("B1", default(DateTime), default(DateTime)).Select(i => i.BarName + "/" + i.UserName + "/" + i.Cash));

            // Single throws unless exactly one booking in range has ObjDes S1. That booking is the
            // 30 charge, with its time returned as TDateTime.
            CashBookItem charge = service.AccountLogName("S1", March1, March2).Single();
            Assert.Equal(30, charge.Cash);
            Assert.Equal(March2, charge.TDateTime);
            Assert.Null(service.AccountLogName("S2", March1, March2));

            // A venue whose group is null is ungrouped, and its own code finds it.
            Global.GetInstance<IBarInfoService>().InsertEntity(new BarInfo { Code = "B4", Name = "四号店" });
            service.InsertEntity(new CashBook { BarCode = "B4", OperType = 0, Cash = 4, DateTime = March2, UserName = "u6" });
            Assert.Equal(new[] { "/B3/三号店/0/7", "/B4/四号店/0/4" }, service.GetCashBookStatistics("未分组", null, March1, March2).Select(Describe).OrderBy(s => s, StringComparer.Ordinal));
            Assert.Equal(new[] { "/B4/四号店/0/4" }, service.GetCashBookStatistics(null, "B4", March1, March2).Select(Describe));
        }

        [Fact]
        public void MembersAreCountedPerVenueAndUser()
        {
            var reports = Global.GetInstance<IAccountCenterReportService>();
            reports.InsertEntity(new AccountCenterReport { BarCode = "B1", SerialID = "X", Money = 10, Present = 1, Deposit = 2, CreateDate = March1.AddHours(9), Second = 30 });
            reports.InsertEntity(new AccountCenterReport { BarCode = "B1", SerialID = "X", Money = 5, Present = 1, Deposit = 2, CreateDate = March1.AddHours(10), Second = 90 });
            reports.InsertEntity(new AccountCenterReport { BarCode = "B1", SerialID = "Y", Money = 1, Present = 0, Deposit = 0, CreateDate = March2.AddHours(9), Second = 30 });
            var service = Global.GetInstance<ICashBookService>();

            // With 0 and 0 in the last two places no row is dropped by its Second value. B1 counts
            // two distinct serials, X and Y, and sums 10 + 5 + 1 = 16 money, 2 present and 4
            // deposit. B2 and B3 still appear, with zeros.
            List<AccountCenterReportItem> all = service.GetAccountCenterStatistics(null, null, March1, March2.AddHours(12), 0, 0);
            Assert.Equal(new[] { "B1/一号店/2/16/2/4", "B2/二号店/0/0/0/0", "B3/三号店/0/0/0/0" },
                all.Select(i => string.Join("/", i.BarCode, i.BarName, i.CountNum, i.Money, i.Present, i.Deposit)).OrderBy(s => s));
            // Here the end is an exact time, not a whole day: 09:30 on March 1 keeps the 09:00 row
            // and drops the 10:00 one, so only X counts.
            Assert.Equal(1, service.GetAccountCenterStatistics(null, "B1", March1, March1.AddHours(9.5), 0, 0).Single().CountNum);
            // The last two arguments bound Second. Of 30, 90 and 30, only the 90-second row lies
            // between 60 and 100, so Money is 5.
            Assert.Equal(5, service.GetAccountCenterStatistics(null, "B1", default(DateTime), default(DateTime), 60, 100).Single().Money);
            Assert.Equal(new[] { "B2" }, service.GetAccountCenterStatistics("G2", null, March1, March2, 0, 0).Select(i => i.BarCode));
            Assert.Equal(new[] { "B3" }, service.GetAccountCenterStatistics("未分组", null, March1, March2, 0, 0).Select(i => i.BarCode));

            // Written by SQL in the form the report reads: a and b for u1 at B1, c with an empty
            // user name, and d at B2 a week later.
            Database.Execute("insert into tAccountCenter (sBarCode, sSerialID, _sSerialID, sUserName, tCreateDate) values " +
                "('B1', 'a', 'a', 'u1', '2024-03-01 08:00:00'), ('B1', 'b', 'b', 'u1', '2024-03-02 20:00:00'), ('B1', 'c', 'c', '', '2024-03-02 20:00:00'), ('B2', 'd', 'd', 'u2', '2024-03-09 08:00:00')");
            // The member count lands in Cash. b at 20:00 on March 2 is inside the whole-day end,
            // c's empty user name is not listed and d is out of range, leaving B1/u1 with 2.
            Assert.Equal(new[] { "B1/u1/2" }, service.GetCashBookStatisticsByUserName(null, March1, March2).Select(i => i.BarCode + "/" + i.UserName + "/" + i.Cash));
            // Default dates bring in d, and the item names the venue.
            Assert.Equal(new[] { "二号店/u2/1" }, service.GetCashBookStatisticsByUserName("B2", default(DateTime), default(DateTime)).Select(i => i.BarName + "/" + i.UserName + "/" + i.Cash));
        }

        [Fact]
        public void UnusualMembersChargedAtOneVenueAndPlayedAtAnother()
        {
            // S, T and U are each charged at B1; the play logs below decide which of them count as
            // unusual.
            Database.Execute("insert into tAccountLog (sSerialID, sBarCode, tDateTime) values ('S', 'B1', '2024-03-01 10:00:00'), ('T', 'B1', '2024-03-01 10:00:00'), ('U', 'B1', '2024-03-01 13:00:00')");
            Database.Execute("insert into tComputerLog (sSerialID, sBarCode, dtStartTime) values ('S', 'B2', '2024-03-01 12:00:00'), ('S', 'B3', '2024-03-02 12:00:00'), ('T', 'B1', '2024-03-01 12:00:00'), ('U', 'B2', '2024-03-01 12:00:00')");
            var service = Global.GetInstance<ICashBookService>();
            // Only S played at another venue after its charge. T stayed at B1, and U's 12:00
            // session at B2 came before its 13:00 charge.
            Assert.Equal(new[] { "S" }, service.UnusualMember(March1, March2));
            // Only S's March 2 session at B3 falls in this range, and its charge on March 1 does
            // not, so nothing is found and the result is null.
            Assert.Null(service.UnusualMember(March2, March2));
        }

        [Fact]
        public void ComputerFeesOfAVenueWithNoGroupAreFoundByGroupAndCode()
        {
            // B4 is filed with no group while B3 has an empty one. Both must come back under
            // "未分组", and B4 must also be found by its code.
            Global.GetInstance<IBarInfoService>().InsertEntity(new BarInfo { Code = "B4", Name = "四号店" });
            Database.Execute("insert into tComputerLog (sSerialID, sBarCode, dtStartTime, iFee, iDepositFee, iPresentFee) values ('S', 'B4', '2024-03-01 12:00:00', 5, 0, 0), ('S', 'B3', '2024-03-01 12:00:00', 3, 0, 0)");
            var service = Global.GetInstance<IComputerService>();
            Assert.Equal(new[] { "B3/3", "B4/5" }, service.GetComputerLogStatistics("未分组", null, March1, March2).Select(i => i.BarCode + "/" + i.Fee).OrderBy(s => s));
            Assert.Equal(new[] { "B4/5" }, service.GetComputerLogStatistics(null, "B4", March1, March2).Select(i => i.BarCode + "/" + i.Fee));
        }

        [Fact]
        public void UsageReportsFilterByCardVenueGroupAndDay()
        {
            // Five daily rows for two cards; the row dated March 3 lies outside every range used
            // below.
            Database.Execute("insert into ComputerStatisticsHistory (GroupCode, BarCode, BarName, TrueName, SerialID, UseTime, Fee, Times, [Date]) values " +
                "('G1', 'B1', '一号店', '张三', '350102199001011234', 60, 500, 1, '2024-03-01 00:00:00'), " +
                "('G1', 'B1', '一号店', '张三', '350102199001011234', 30, 200, 2, '2024-03-02 00:00:00'), " +
                "('', 'B3', '三号店', '张三', '350102199001011234', 10, 100, 1, '2024-03-02 00:00:00'), " +
                "('G2', 'B2', '二号店', '李四', '350102198001015678', 120, 900, 3, '2024-03-02 00:00:00'), " +
                "('G2', 'B2', '二号店', '李四', '350102198001015678', 999, 999, 9, '2024-03-03 00:00:00')");
            Database.Execute("insert into OnlineStatisticsHistory (GroupCode, BarCode, [Date], [Hour], Members) values " +
                "('G1', 'B1', '2024-03-01 00:00:00', 20, 15), ('G2', 'B2', '2024-03-02 00:00:00', 21, 8)");
            var service = Global.GetInstance<IReportService>();

            // Time is summed per venue and card and listed longest first, without sorting here:
            // 120 at B2, 60 + 30 = 90 at B1, then 10 at B3.
            Assert.Equal(new[] { "G2/B2/李四/120", "G1/B1/张三/90", "/B3/张三/10" },
                service.UseTimeStatistics(null, null, null, March1, March2).Select(i => i.GroupCode + "/" + i.BarCode + "/" + i.TrueName + "/" + i.Time));
            // The card argument matches a fragment of SerialID, picking the first card's B1 and B3
            // rows, while "全部" adds no group filter.
            Assert.Equal(new[] { "B1", "B3" }, service.UseTimeStatistics("全部", null, "1011234", March1, March2).Select(i => i.BarCode));
            Assert.Equal(new[] { "B3" }, service.UseTimeStatistics("未分组", null, null, March1, March2).Select(i => i.BarCode));
            Assert.Equal(new[] { "B2" }, service.UseTimeStatistics("G1", "B2", null, March1, March2).Select(i => i.BarCode));

            // The ranking sums across venues per person and orders by fee. The first card gets fee
            // 500 + 200 + 100 = 800, time 60 + 30 + 10 = 100 and times 1 + 2 + 1 = 4, behind the
            // other card's 900.
            Assert.Equal(new[] { "李四/900/120/3", "张三/800/100/4" },
                service.FeeRankingStatistics(null, null, null, March1, March2).Select(i => i.TrueName + "/" + i.Fee + "/" + i.Time + "/" + i.Num));
            Assert.Equal(new[] { "张三/700/90/3" }, service.FeeRankingStatistics("G1", null, "1234", March1, March2).Select(i => i.TrueName + "/" + i.Fee + "/" + i.Time + "/" + i.Num));

            // Summed per day across venues, with DateTime as date text: March 2 gets 30 + 10 + 120
            // = 160 time and 200 + 100 + 900 = 1200 fee.
            Assert.Equal(new[] { "2024-03-01/60/500", "2024-03-02/160/1200" },
                service.ConsumeStatistics(null, null, March1, March2).Select(i => i.DateTime + "/" + i.Time + "/" + i.Fee).OrderBy(s => s));
            Assert.Equal(new[] { "2024-03-02/10/100" }, service.ConsumeStatistics("未分组", null, March1, March2).Select(i => i.DateTime + "/" + i.Time + "/" + i.Fee));

            Assert.Equal(new[] { "2024-03-02/21/8" }, service.OnlineMemberStatistics("G2", null, March1, March2).Select(i => i.DateTime + "/" + i.Hour + "/" + i.Members));
            Assert.Equal(new[] { "2024-03-01/20/15" }, service.OnlineMemberStatistics(null, "B1", default(DateTime), default(DateTime)).Select(i => i.DateTime + "/" + i.Hour + "/" + i.Members));
            // A group with no venues gives null, not an empty list.
            Assert.Null(service.OnlineMemberStatistics("G9", null, March1, March2));
        }

        [Fact]
        public void RechargesAreCountedPerDayAndThousandBand()
        {
            var service = Global.GetInstance<ICashBookService>();
            // OperType is left at its default. Each recharge falls in the band of its thousands:
            // 2500 and 2999 in band 2, 500 in band 0 and 1200 in band 1.
            service.InsertEntity(new CashBook { BarCode = "B1", Cash = 2500, DateTime = March1.AddHours(8) });
            service.InsertEntity(new CashBook { BarCode = "B1", Cash = 2999, DateTime = March1.AddHours(9) });
            service.InsertEntity(new CashBook { BarCode = "B2", Cash = 500, DateTime = March1.AddHours(9) });
            service.InsertEntity(new CashBook { BarCode = "B3", Cash = 1200, DateTime = March2 });
            var controller = new MemberController();
            // Runs the controller search for a group and code over March 1 to 2 and casts Data to
            // List<ChargeItem>. The formatted rows are then ordered, so return order does not
            // matter.
            Func<string, string, IEnumerable<string>> charges = (group, code) =>
                ((List<ChargeItem>)controller.FindPaginationForChargeMember(new SearchCondition { Group = group, Code = code, StartTime = March1, EndTime = March2 }).Data)
                .Select(i => i.Date + "/" + i.Scope + "/" + i.Times + "/" + i.Cash).OrderBy(s => s);

            // Rows group by day and band, so March 1's band 2 holds two recharges totalling 2500 +
            // 2999 = 5499.
            Assert.Equal(new[] { "2024-03-01/0/1/500", "2024-03-01/2/2/5499", "2024-03-02/1/1/1200" }, charges(null, null));
            Assert.Equal(new[] { "2024-03-01/2/2/5499" }, charges("G2", "B1"));
            Assert.Equal(new[] { "2024-03-02/1/1/1200" }, charges("未分组", null));

            Global.GetInstance<IBarInfoService>().InsertEntity(new BarInfo { Code = "B4", Name = "四号店" });
            service.InsertEntity(new CashBook { BarCode = "B4", Cash = 300, DateTime = March2 });
            // B4, filed with no group, now joins B3 under "未分组" in band 0.
            Assert.Equal(new[] { "2024-03-02/0/1/300", "2024-03-02/1/1/1200" }, charges("未分组", null));
            Assert.Equal(new[] { "2024-03-02/0/1/300" }, charges(null, "B4"));
        }

        [Fact]
        public void EveryReportClosesTheSessionItOpens()
        {
            // Reads the NHibernate session factory through ActiveRecordStarter's non-public static
            // SessionFactory property, as no public route to it is used here.
            var factory = (ISessionFactory)typeof(ActiveRecordStarter).GetProperty("SessionFactory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Statistics are switched on before the baseline is taken, since NHibernate only
            // counts sessions while statistics are enabled.
            factory.Statistics.IsStatisticsEnabled = true;
            // Opened minus closed gives the sessions still open, so sessions left from earlier
            // work cancel out between the two readings.
            Func<long> open = () => factory.Statistics.SessionOpenCount - factory.Statistics.SessionCloseCount;
            long before = open();
            var cash = Global.GetInstance<ICashBookService>();
            cash.GetCashBookStatistics(null, null, March1, March2);
            cash.GetAccountCenterStatistics(null, null, March1, March2, 0, 0);
            cash.GetCashBookStatisticsByUserName(null, March1, March2);
            cash.UnusualMember(March1, March2);
            cash.GetCashBookStatisticsByCash(null, March1, March2);
            cash.AccountLogName(null, March1, March2);
            var reports = Global.GetInstance<IReportService>();
            reports.UseTimeStatistics(null, null, null, March1, March2);
            reports.OnlineMemberStatistics(null, null, March1, March2);
            reports.FeeRankingStatistics(null, null, null, March1, March2);
            reports.RechargeStatistics(null, null, March1, March2);
            reports.ConsumeStatistics(null, null, March1, March2);
            // Any report that left a session open would push the count above the baseline.
            Assert.Equal(before, open());
        }
    }
}
