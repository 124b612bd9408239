using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using SyraZo.Center.Web.App_Start;
using SyraZo.Common;
using SyraZo.Controllers;
using SyraZo.Entities;
using SyraZo.IServices;
using Xunit;

namespace SyraZo.Tests
{
    [Collection("database")]
    public class SettingTests
    {
        [Fact]
        public void ACleanRequestWaitsForTheJobWhichDeletesOnlyOlderRows()
        {
            Database.Clear("tCleanTime", "tCashBook", "tAccountLog", "tClearData_LOG");
            var cashBook = Global.GetInstance<ICashBookService>();
            cashBook.InsertEntity(new CashBook { BarCode = "B1", Cash = 1, DateTime = new DateTime(2024, 3, 1, 23, 0, 0) });
            cashBook.InsertEntity(new CashBook { BarCode = "B1", Cash = 2, DateTime = new DateTime(2024, 3, 2, 8, 0, 0) });
            Database.Execute("insert into tAccountLog (sSerialID, tDateTime) values ('S', '2024-01-01 00:00:00')");
            var controller = new SettingController();

            Assert.Equal("2", controller.CleanDB("[{TableName: 'tCashBook', CreateTime: 'not a date'}]").Data);
            Assert.Equal("0", controller.CleanDB("[{TableName: 'tCashBook', CreateTime: '2024-03-02'}]").Data);
            Assert.Equal("1", controller.CleanDB("[{TableName: 'tAccountLog', CreateTime: '2024-03-02'}]").Data);

            controller.CleanData();
            CleanTime pending = controller.ViewBag.CleanCl;
            Assert.Equal("2024-03-02", pending.DtMoneyTime);
            Assert.Equal("1900-01-01", pending.DtAccounttime);
            List<CleanDataView> figures = controller.ViewBag.CleanData;
            Assert.Equal(2, figures.Single(f => f.TableName == "tCashBook").RecordCount);
            Assert.EndsWith(" KB", figures[0].SpaceUsed);

            new CleanDataJob().Execute(null).Wait();
            Assert.Equal(new[] { 2 }, cashBook.Find().Select(c => c.Cash));
            Assert.Equal(1, Database.Count("select count(*) from tAccountLog"));
            TClearData_LOG log = Global.GetInstance<IClearData_LOGService>().FindOne(null);
            Assert.Equal("sys", log.OperUser);
            Assert.Contains("tCashBook", log.ClearDesc);
            Assert.Null(Global.GetInstance<IComputerService>().getClean());
            Assert.Equal("0", controller.CleanDB("[{TableName: 'tAccountLog', CreateTime: '2024-03-02'}]").Data);
        }

        [Fact]
        public void TheMemberCacheHoldsDecryptedSerials()
        {
            Database.Clear("tAccountCenter");
            AccountCenter zhang = Members.Add("350102199001011234", "张三丰", "B1", "G1", DateTime.Today);
            new DtcCacheJob().Execute(null).Wait();
            var cached = (List<ViewAccount>)HttpRuntime.Cache["accountCachesyrazo"];
            Assert.Equal(zhang.ID, cached.Single().iAccountID);
            Assert.Equal("350102199001011234", cached[0].sSerialID);
        }
    }
}
