/*
 * Drives BarController's venue, venue group and member level actions against one database that the
 * tests share, and each test first clears the tables it reads. Results come back as a JsonResult
 * whose Data is cast to Pagination<T>, List<BarInfo> or an entity. Area rows and accounts go in
 * directly through ICommonService<T>. The asserts fix the expected order of each list and the
 * tUploadYumWeb rows that venue saves and deletes queue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using SyraZo.Common;
using SyraZo.Controllers;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Models;
using Xunit;

namespace SyraZo.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so tests in the "database"
    /// collection never interleave their clears and saves.
    /// </summary>
    [Collection("database")]
    public class BarTests
    {
        private readonly BarController controller = new BarController();

        /// <summary>
        /// Throws InvalidCastException if Data is not a page of venues; the codes keep the page's
        /// order for the ordered asserts.
        /// </summary>
        private static string[] Codes(System.Web.Mvc.JsonResult result)
        {
            return ((Pagination<BarInfo>)result.Data).Data.Select(b => b.Code).ToArray();
        }

        [Fact]
        public void VenuesAreSavedPagedByGroupDeletedAndQueuedForTheCloud()
        {
            Database.Clear("tBarInfo", "tUploadYumWeb", "tDic_Areas");
            Global.GetInstance<ICommonService<Area>>().InsertEntity(new Area { ID = "350000", Name = "福建省" });
            controller.SaveBar(new BarInfo { Code = "B1", Name = "一号店", GroupCode = "G1", Password = "p", ZoneCode = "350000" });
            controller.SaveBar(new BarInfo { Code = "B2", Name = "二号店", GroupCode = "G1", Password = "p", ZoneCode = "350000" });
            controller.SaveBar(new BarInfo { Code = "B3", Name = "三号店", Password = "p", ZoneCode = "350000" });

            // Page 1 of size 2 under 全部 gives B3 and B2, newest first, so B1 falls to page 2; 未分组
            // keeps only B3, the one venue saved without a GroupCode.
            Assert.Equal(new[] { "B3", "B2" }, Codes(controller.FindPaginationForBar(1, 2, "全部")));
            Assert.Equal(new[] { "B3" }, Codes(controller.FindPaginationForBar(1, 10, "未分组")));
            Assert.Equal(new[] { "B2", "B1" }, Codes(controller.FindPaginationForBar(1, 10, "G1")));
            // The G1 page lists B2 before B1, so Data[1] is B1; GetBarInfo fills ZoneName from the
            // area row with code 350000.
            var b1 = (BarInfo)controller.GetBarInfo(((Pagination<BarInfo>)controller.FindPaginationForBar(1, 10, "G1").Data).Data[1].ID).Data;
            Assert.Equal("福建省", b1.ZoneName);

            b1.Name = "一号旗舰店";
            controller.SaveBar(b1);
            Assert.Equal("一号旗舰店", ((BarInfo)controller.GetBarInfo(b1.ID).Data).Name);
            Assert.True(controller.DeleteBar(b1.ID, "B1"));
            Assert.Equal(new[] { "B3", "B2" }, Codes(controller.FindPaginationForBar(1, 10, null)));
            // Four rows: one queued for each of the three new venues plus one for the edit of B1.
            // The delete adds its own row with sGuid B1 and iDelFlag 1.
            Assert.Equal(4, Database.Count("select count(*) from tUploadYumWeb where sDataType = 'bar_info' and iDelFlag = 0"));
            Assert.Equal(1, Database.Count("select count(*) from tUploadYumWeb where sGuid = 'B1' and iDelFlag = 1"));
        }

        [Fact]
        public void ALevelSchemeIsPagedWithItsDetailsAndDeletedWithThem()
        {
            Database.Clear("tLevelScheme", "tLevelDetail", "tAccountCenter");
            controller.SaveLevelScheme(new LevelScheme { Name = "普通" });
            controller.SaveLevelDetail(new ViewLevelDetail { Name = "金卡", Scheme = "普通", Score = 100, ToScore = 1.5 });
            controller.SaveLevelDetail(new ViewLevelDetail { Name = "银卡", Scheme = "普通", Score = 50, ToScore = 1 });

            LevelScheme scheme = ((Pagination<LevelScheme>)controller.FindPaginationForLevel(1, 10).Data).Data.Single();
            // The asserts expect 银卡 (Score 50) before 金卡 (Score 100), and the ToScore of 1.5 given
            // for 金卡 reads back as 150.
            Assert.Equal(new[] { "银卡", "金卡" }, scheme.Details.Select(d => d.ID.Name));
            Assert.Equal(150, scheme.Details[1].ToScore);
            // This gives true while tAccountCenter is empty; the last test turns it false by
            // having an account hold one of the scheme's levels.
            Assert.True(controller.IsLevelSchemeUse("普通"));

            // Saving 金卡 again under the same scheme changes it in place: Details[1] reads 200, and
            // one delete later a single detail is left.
            controller.SaveLevelDetail(new ViewLevelDetail { ID = 255, Name = "金卡", Scheme = "普通", Score = 200, ToScore = 2 });
            Assert.Equal(200, ((Pagination<LevelScheme>)controller.FindPaginationForLevel(1, 10).Data).Data[0].Details[1].Score);
            controller.DeleteLevelDetail(new ViewLevelDetail { ID = 255, Name = "银卡", Scheme = "普通" });
            Assert.Single(((Pagination<LevelScheme>)controller.FindPaginationForLevel(1, 10).Data).Data[0].Details);

            // Deleting the scheme also removes its details, as the empty find over every
            // LevelDetail shows.
            Assert.True(controller.DeleteLevelScheme(scheme.ID));
            Assert.Empty(((Pagination<LevelScheme>)controller.FindPaginationForLevel(1, 10).Data).Data);
            Assert.Empty(Global.GetInstance<ICommonService<LevelDetail>>().Find());
        }
    
        [Fact]
        public void GroupsAreSavedEditedPagedAndDeleted()
        {
            Database.Clear("tBarGroup");
            controller.SaveGroup(new BarGroup { Code = "G1", Remark = "福州" });
            controller.SaveGroup(new BarGroup { Code = "G2" });
            // Page 1 of size 1 holds only G2, the later save, while RecordCount still counts both
            // groups.
            var page = (Pagination<BarGroup>)controller.FindPaginationForGroup(1, 1).Data;
            Assert.Equal(2, page.RecordCount);
            BarGroup g2 = page.Data.Single();
            Assert.Equal("G2", g2.Code);

            g2.Remark = "厦门";
            controller.SaveGroup(g2);
            Assert.Equal("厦门", ((BarGroup)controller.GetBarGroup(g2.ID).Data).Remark);
            controller.DeleteGroup(g2.ID);
            Assert.Equal(new[] { "G1" }, ((Pagination<BarGroup>)controller.FindPaginationForGroup(1, 10).Data).Data.Select(g => g.Code));
        }

        [Fact]
        public void TheTreesFindTheVenuesOfAnAreaOrAGroup()
        {
            Database.Clear("tBarInfo", "tDic_Areas", "tBarGroup");
            Global.GetInstance<ICommonService<Area>>().InsertEntity(new Area { ID = "350000", Name = "福建省" });
            Global.GetInstance<ICommonService<Area>>().InsertEntity(new Area { ID = "350100", Name = "福州市", Province = "350000" });
            // MemoryCache.Default lives for the whole process and Database.Clear touches only
            // tables, so the entry under this key is dropped before the trees are read.
            MemoryCache.Default.Remove("data.areas");
            controller.SaveGroup(new BarGroup { Code = "G1" });
            controller.SaveBar(new BarInfo { Code = "B1", GroupCode = "G1", ZoneCode = "350100", Password = "p" });
            controller.SaveBar(new BarInfo { Code = "B2", ZoneCode = "350100", Password = "p" });

            Assert.Contains("{ id: '350100', pId: '350000', name: '福州市' }", controller.GetAreaTree());
            Assert.EndsWith("{ id: '0', pId: '', name: '未分组', type: 'group' }]", controller.GetGroupTree());
            Assert.Equal(new[] { "B1", "B2" }, ((List<BarInfo>)controller.SearchBarsFromArea("350100", "350000", "area").Data).Select(b => b.Code));
            Assert.Equal(new[] { "B1" }, ((List<BarInfo>)controller.SearchBarsFromGroup("G1", "", "group").Data).Select(b => b.Code));
            // With type bar, the first argument is a venue's ID as text (here B2's, found through
            // the service by code), and the search returns that venue alone.
            int b2 = Global.GetInstance<IBarInfoService>().FindOne(new List<Parameter> { new Parameter { Name = "Code", Operator = ConditionType.Equal, Value = "B2" } }).ID;
            Assert.Equal(new[] { "B2" }, ((List<BarInfo>)controller.SearchBarsFromArea(b2.ToString(), "", "bar").Data).Select(b => b.Code));
        }

        [Fact]
        public void ALevelAMemberHoldsIsInUse()
        {
            Database.Clear("tLevelDetail", "tAccountCenter");
            controller.SaveLevelDetail(new ViewLevelDetail { Name = "金卡", Scheme = "普通" });
            controller.SaveLevelDetail(new ViewLevelDetail { Name = "银卡", Scheme = "普通" });
            Assert.True(controller.IsLevelSchemeUse("普通"));
            // One account holding 银卡 turns both the scheme check and the 银卡 check false, while 金卡,
            // which no account holds, stays true.
            Global.GetInstance<ICommonService<AccountCenter>>().InsertEntity(new AccountCenter { SerialID = "s", _SerialID = "u", LevelName = "银卡" });
            Assert.False(controller.IsLevelSchemeUse("普通"));
            Assert.False(controller.IsLevelDetailUse("银卡"));
            Assert.True(controller.IsLevelDetailUse("金卡"));
        }
    }
}
