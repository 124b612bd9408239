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
        private readonly SchemeController controller = new SchemeController();

        [Fact]
        public void TheAutoDepositSwitchIsTwoUntilSaved()
        {
            Database.Clear("tDict");
            Assert.Equal(2, controller.GetAutoDeposit().Data);
            controller.SaveAutoDeposit(1);
            Assert.Equal(1, controller.GetAutoDeposit().Data);
            controller.SaveAutoDeposit(0);
            Assert.Equal(0, controller.GetAutoDeposit().Data);
            Assert.Equal(1, Database.Count("select count(*) from tDict"));
        }

        [Fact]
        public void ARuleDetailOverlappingAnotherOnTheSameDayIsRefused()
        {
            Database.Clear("tRuleDetail");
            const int Monday = 2, Tuesday = 4;
            Assert.Equal(0, controller.SaveRuleDetail(new ViewRuleDetail { Scheme = "S", UseDays = Monday, StartSecond = 8 * 3600, StopSecond = 12 * 3600, Price = 3 }));
            Assert.Equal(2, controller.SaveRuleDetail(new ViewRuleDetail { Scheme = "S", UseDays = Monday | Tuesday, StartSecond = 10 * 3600, StopSecond = 14 * 3600, Price = 4 }));
            Assert.Equal(0, controller.SaveRuleDetail(new ViewRuleDetail { Scheme = "S", UseDays = Tuesday, StartSecond = 10 * 3600, StopSecond = 14 * 3600, Price = 4 }));
            Assert.Equal(0, controller.SaveRuleDetail(new ViewRuleDetail { Scheme = "S", UseDays = Monday, StartSecond = 12 * 3600, StopSecond = 18 * 3600, Price = 5 }));
            Assert.Equal(new[] { 300, 400, 500 }, Global.GetInstance<ICommonService<RuleDetail>>().Find().Select(d => d.Price).OrderBy(p => p));
        }
    }
}
