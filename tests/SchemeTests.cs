/*
 * Exercises SchemeController's saving, listing and deleting of the auto-deposit setting, rule
 * details, chain schemes, deposit schemes and rule schemes. Each test clears only the tables it
 * touches. Paged lists come back as Pagination objects inside the result's Data, which the tests
 * cast before reading.
 */
using System.Collections.Generic;
using System.Linq;
using SyraZo.Common;
using SyraZo.Controllers;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Models;
using Xunit;

namespace SyraZo.Tests
{
    [Collection("database")]
    public class SchemeTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test works with its own controller.
        /// </summary>
        private readonly SchemeController controller = new SchemeController();

        [Fact]
        public void TheAutoDepositSwitchIsTwoUntilSaved()
        {
            Database.Clear("tDict");
            // With tDict empty, the switch reads 2.
            Assert.Equal(2, controller.GetAutoDeposit().Data);
            controller.SaveAutoDeposit(1);
            Assert.Equal(1, controller.GetAutoDeposit().Data);
            controller.SaveAutoDeposit(0);
            Assert.Equal(0, controller.GetAutoDeposit().Data);
            // Two saves leave one row, so a save updates the stored setting instead of adding
            // another.
            Assert.Equal(1, Database.Count("select count(*) from tDict"));
        }

        [Fact]
        public void ARuleDetailOverlappingAnotherOnTheSameDayIsRefused()
        {
            Database.Clear("tRuleDetail");
            // UseDays is a bit set of days. These two bits mark Monday and Tuesday, and 1 | 64 in
            // a later test shows as "星期日 星期六".
            const int Monday = 2, Tuesday = 4;
            // SaveRuleDetail returns 0 when the detail is saved and 2 when it overlaps another
            // detail on a shared day.
            Assert.Equal(0, controller.SaveRuleDetail(new ViewRuleDetail { Scheme = "S", UseDays = Monday, StartSecond = 8 * 3600, StopSecond = 12 * 3600, Price = 3 }));
            // Refused: Monday 10:00 to 14:00 overlaps Monday 08:00 to 12:00, even though the
            // Tuesday half is free.
            Assert.Equal(2, controller.SaveRuleDetail(new ViewRuleDetail { Scheme = "S", UseDays = Monday | Tuesday, StartSecond = 10 * 3600, StopSecond = 14 * 3600, Price = 4 }));
            Assert.Equal(0, controller.SaveRuleDetail(new ViewRuleDetail { Scheme = "S", UseDays = Tuesday, StartSecond = 10 * 3600, StopSecond = 14 * 3600, Price = 4 }));
            // Allowed, because 12:00 to 18:00 only meets the 08:00 to 12:00 period at its end.
            Assert.Equal(0, controller.SaveRuleDetail(new ViewRuleDetail { Scheme = "S", UseDays = Monday, StartSecond = 12 * 3600, StopSecond = 18 * 3600, Price = 5 }));
            // Prices come back multiplied by 100. The refused detail was not stored, so 400
            // appears once.
            Assert.Equal(new[] { 300, 400, 500 }, Global.GetInstance<ICommonService<RuleDetail>>().Find().Select(d => d.Price).OrderBy(p => p));

            // Overnight from 20:00 to 09:00 meets the 08:00 period; 18:00 to midnight meets neither.
            Assert.Equal(2, controller.SaveRuleDetail(new ViewRuleDetail { Scheme = "S", UseDays = Monday, StartSecond = 20 * 3600, StopSecond = 9 * 3600, Price = 6 }));
            Assert.Equal(0, controller.SaveRuleDetail(new ViewRuleDetail { Scheme = "S", UseDays = Monday, StartSecond = 18 * 3600, StopSecond = 24 * 3600, Price = 7 }));
        }
    
        [Fact]
        public void ChainSchemesAreSavedEditedAndDeleted()
        {
            Database.Clear("tChainScheme");
            // A scheme with no ID is inserted. The copy read back from the first page of ten keeps
            // its ID, so saving it again updates that row.
            controller.SaveChainSchema(new ChainScheme { Name = "连锁A", Money = true, BarCodes = "B1,B2" });
            var scheme = ((Pagination<ChainScheme>)controller.FindPaginationForChain(1, 10).Data).Data.Single();
            scheme.Cost = 5;
            scheme.Deposit = true;
            controller.SaveChainSchema(scheme);
            var saved = (ChainScheme)controller.GetChainSchema(scheme.ID).Data;
            // Object arrays compare element by element with Equals, so each expected value must
            // have the stored type, such as Cost 5 as an int.
            Assert.Equal(new object[] { "连锁A", true, true, 5, "B1,B2" }, new object[] { saved.Name, saved.Money, saved.Deposit, saved.Cost, saved.BarCodes });
            controller.DeleteChain(scheme.ID);
            Assert.Empty(((Pagination<ChainScheme>)controller.FindPaginationForChain(1, 10).Data).Data);
        }

        [Fact]
        public void DepositDetailsAreOneANameAndGoWithTheirScheme()
        {
            Database.Clear("tDepositScheme", "tDepositDetail");
            controller.SaveDepositScheme(new DepositScheme { Scheme = "充值" });
            controller.SaveDepositSchemeDetail(new DepositDetail { Scheme = "充值", Name = "一百", Deposit = 100, Sort = "2" });
            controller.SaveDepositSchemeDetail(new DepositDetail { Scheme = "充值", Name = "两百", Deposit = 200, Sort = "1" });
            // True for a name already saved under the scheme, false for one never saved.
            Assert.True(controller.isSchemeDetailExist("充值", "一百", 0));
            Assert.False(controller.isSchemeDetailExist("充值", "三百", 0));

            DepositScheme scheme = ((Pagination<DepositScheme>)controller.FindPaginationForDeposit(1, 10).Data).Data.Single();
            // Details are listed by their Sort text, so "1" comes before "2" whatever the insert
            // order.
            Assert.Equal(new[] { "两百", "一百" }, scheme.Details.Select(d => d.Name));
            Assert.Equal("充值", ((List<DepositScheme>)controller.GetDepositSchemes().Data).Single().Scheme);
            controller.DeleteDepositSchemeDetail(scheme.Details[0].ID);
            Assert.Single(Global.GetInstance<ICommonService<DepositDetail>>().Find());
            // Deleting the scheme also removes its remaining detail.
            controller.DeleteDepositScheme(scheme.ID);
            Assert.Empty(Global.GetInstance<ICommonService<DepositDetail>>().Find());
            Assert.Empty(Global.GetInstance<ICommonService<DepositScheme>>().Find());
        }

        [Fact]
        public void RuleSchemesKeepTheirOptionsAndShowTheirDetailsDays()
        {
            Database.Clear("tRuleScheme", "tRuleDetail");
            controller.SaveRuleScheme(new ViewRuleScheme { Scheme = "标准", FirstType = 1, MinFee = 2, Unit = 1.5, Rebate = 90 });
            controller.SaveRuleDetail(new ViewRuleDetail { Scheme = "标准", UseDays = 1 | 64, StartSecond = 8 * 3600, StopSecond = 86400, Price = 3 });

            RuleScheme scheme = ((Pagination<RuleScheme>)controller.FindPaginationForRule(new SearchCondition { PageIndex = 1, PageSize = 10 }).Data).Data.Single();
            // The view's options land in scheme.Data. MinFee must be written as 2.0 because it
            // comes back as a double, and a boxed 2 does not equal a boxed 2.0.
            Assert.Equal(new object[] { 1, 2.0, 1.5, 90 }, new object[] { scheme.Data.iFirstType, scheme.Data.iMinFee, scheme.Data.iUnit, scheme.Data.iRebate });
            RuleDetail detail = scheme.Details.Single();
            Assert.Equal("星期日 星期六", detail.DayNames);
            // StopSecond 86400 shows as 23:59:59, and 8 * 3600 as 08:00:00.
            Assert.Equal("08:00:00/23:59:59", detail.StartTime + "/" + detail.StopTime);
            Assert.Equal("标准", ((List<RuleScheme>)controller.GetRuleSchemes().Data).Single().Scheme);

            controller.DeleteRuleScheme(scheme.ID);
            // Deleting the rule scheme removes its details as well.
            Assert.Empty(Global.GetInstance<ICommonService<RuleDetail>>().Find());
        }
    }
}
