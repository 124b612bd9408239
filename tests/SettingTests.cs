/*
 * Integration tests for the settings controller and two background jobs, all run against a real
 * database. Each test clears the tables it uses and seeds its own rows. It then drives controller
 * actions or runs a job directly, and checks the outcome through services, raw SQL counts, the
 * HTTP runtime cache and serialized output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using SyraZo.Center.Web.App_Start;
using SyraZo.Common;
using SyraZo.Controllers;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Models;
using Xunit;

namespace SyraZo.Tests
{
    /// <summary>
    /// Sharing the "database" xunit collection keeps these tests from running in parallel with
    /// other classes in that collection, since they all touch the same tables.
    /// </summary>
    [Collection("database")]
    public class SettingTests
    {
        [Fact]
        public void ACleanRequestWaitsForTheJobWhichDeletesOnlyOlderRows()
        {
            Database.Clear("tCleanTime", "tCashBook", "tAccountLog", "tClearData_LOG");
            var cashBook = Global.GetInstance<ICashBookService>();
            // The two cash rows sit on either side of the 2024-03-02 cutoff: 23:00 on 1 March is
            // older, 08:00 on 2 March is not, so the job should delete only the row with Cash 1.
            cashBook.InsertEntity(new CashBook { BarCode = "B1", Cash = 1, DateTime = new DateTime(2024, 3, 1, 23, 0, 0) });
            cashBook.InsertEntity(new CashBook { BarCode = "B1", Cash = 2, DateTime = new DateTime(2024, 3, 2, 8, 0, 0) });
            Database.Execute("insert into tAccountLog (sSerialID, tDateTime) values ('S', '2024-01-01 00:00:00')");
            var controller = new SettingController();

            // An unparsable date yields "2" and a valid one "0". A tAccountLog request made while
            // the cashbook request is still pending yields "1"; once the job has run, the same
            // request yields "0".
            Assert.Equal("2", controller.CleanDB("[{TableName: 'tCashBook', CreateTime: 'not a date'}]").Data);
            Assert.Equal("0", controller.CleanDB("[{TableName: 'tCashBook', CreateTime: '2024-03-02'}]").Data);
            Assert.Equal("1", controller.CleanDB("[{TableName: 'tAccountLog', CreateTime: '2024-03-02'}]").Data);

            controller.CleanData();
            // The pending request is read back from ViewBag; the account date that was never
            // accepted shows as 1900-01-01.
            CleanTime pending = controller.ViewBag.CleanCl;
            Assert.Equal("2024-03-02", pending.DtMoneyTime);
            Assert.Equal("1900-01-01", pending.DtAccounttime);
            List<CleanDataView> figures = controller.ViewBag.CleanData;
            Assert.Equal(2, figures.Single(f => f.TableName == "tCashBook").RecordCount);
            Assert.EndsWith(" KB", figures[0].SpaceUsed);

            // The job runs with a null context, and Wait blocks until its deletes and log write
            // have finished.
            new CleanDataJob().Execute(null).Wait();
            Assert.Equal(new[] { 2 }, cashBook.Find().Select(c => c.Cash));
            // The tAccountLog row survives because no account cutoff was ever accepted.
            Assert.Equal(1, Database.Count("select count(*) from tAccountLog"));
            // Rows the job writes to the clear log carry "sys" as the operator.
            Assert.Equal("sys", Global.GetInstance<IClearData_LOGService>().FindOne(null).OperUser);
            // Running the job clears the pending request, so a new one can be accepted.
            Assert.Null(Global.GetInstance<IComputerService>().getClean());
            Assert.Equal("0", controller.CleanDB("[{TableName: 'tAccountLog', CreateTime: '2024-03-02'}]").Data);
            Assert.Contains("tCashBook", ((Pagination<TClearData_LOG>)controller.FindPaginationForClearLog(1, 10).Data).Data.Single().ClearDesc);
        }

        [Fact]
        public void TheMemberCacheHoldsDecryptedSerials()
        {
            Database.Clear("tAccountCenter");
            AccountCenter zhang = Members.Add("350102199001011234", "张三丰", "B1", "G1", DateTime.Today);
            new DtcCacheJob().Execute(null).Wait();
            // The job stores the member list in the runtime cache under this fixed key.
            var cached = (List<ViewAccount>)HttpRuntime.Cache["accountCachesyrazo"];
            Assert.Equal(zhang.ID, cached.Single().iAccountID);
            // The cached serial equals the plain value passed to Members.Add, so the cache holds
            // the decrypted form.
            Assert.Equal("350102199001011234", cached[0].sSerialID);
        }
    
        [Fact]
        public void UsersAndRolesAreSavedPagedWithTheirMenusAndDeleted()
        {
            Database.Clear("tUser", "tRole");
            var controller = new SettingController();
            controller.SaveUser(new ViewUser { Name = "li", Password = "pw", Card = "", Role = "店长", Menu = "[1,11]" });
            controller.SaveUser(new ViewUser { Name = "wang", Password = "pw", Menu = "[4]" });
            var users = (Pagination<User>)controller.FindPaginationForUser(1, 10).Data;
            // The page lists users in reverse order of saving.
            Assert.Equal(new[] { "wang", "li" }, users.Data.Select(u => u.Name));
            Assert.Equal(new[] { "门店管理", "门店信息" }, users.Data[1].Entities.OrderBy(m => m.ID).Select(m => m.Name));
            // An empty Card is stored as a null SerialID.
            Assert.Null(users.Data[1].SerialID);

            int li = users.Data[1].ID;
            // An edit that carries the same ID and no Password updates the existing user and keeps
            // its old hash.
            controller.SaveUser(new ViewUser { ID = li, Name = "li", Card = "C1", Menu = "[5]" });
            User edited = (User)controller.GetUserInfo(li).Data;
            Assert.Equal(new object[] { "C1", "系统设置", users.Data[1].MD5Password }, new object[] { edited.SerialID, edited.Entities.Single().Name, edited.MD5Password });
            // The serialized user and page must not contain the text "Password", so neither the
            // password nor its hash member reaches JSON output.
            Assert.DoesNotContain("Password", new JavaScriptSerializer().Serialize(controller.GetUserInfo(li).Data) + new JavaScriptSerializer().Serialize(users));
            controller.DeleteUser(li);
            Assert.Equal(1, ((Pagination<User>)controller.FindPaginationForUser(1, 10).Data).RecordCount);

            controller.SaveRole(new ViewRole { Name = "店长", GroupCode = "G1", Menu = "[3,31]" });
            Role role = ((Pagination<Role>)controller.FindPaginationForRole(1, 10).Data).Data.Single();
            Assert.Equal(new[] { "会员管理", "会员账目" }, role.Entities.OrderBy(m => m.ID).Select(m => m.Name));
            // Saving with an existing ID renames the role instead of adding a second one.
            controller.SaveRole(new ViewRole { ID = role.ID, Name = "店员", GroupCode = "G1", Menu = "[3]" });
            Assert.Equal("店员", ((Role)controller.GetRoleInfo(role.ID).Data).Name);
            controller.DeleteRole(role.ID);
            Assert.Empty(((Pagination<Role>)controller.FindPaginationForRole(1, 10).Data).Data);
        }

        [Fact]
        public void MenusAreListedForTheTreeAndForAUser()
        {
            Database.Clear("tUser");
            Assert.StartsWith("[{\"id\":\"1\",\"pId\":\"0\",\"name\":\"门店管理\",\"url\":\"/Bar/Index\"},", new SettingController().GetAllMenus());

            // Two users with different menus prove that the menus come from the requesting user
            // only.
            Database.Execute("insert into tUser (iID, sUserName, sMenus) values (2, 'zhao', '[4,41]'), (3, 'qian', '[5,51]')");
            HomeTests.Request("3");
            var main = new UserController();
            main.Main(null);
            // Resetting HttpContext.Current stops the request set up by HomeTests.Request from
            // leaking into other tests.
            HttpContext.Current = null;
            Assert.Equal(new[] { "/Setting/Index", "/Setting/User" }, ((List<Menu>)main.ViewData["Menus"]).OrderBy(m => m.ID).Select(m => m.URL));
        }
    }
}
