/*
 * Checks the generic service layer: FindPagination, Find, FindOne, UpdateEntity and DeleteEntity
 * driven by Parameter filters and SortOrder lists. It also covers composite keys, round trips of
 * encrypted amounts, login, role menus, and the area and group trees of venues. Where and
 * NewestFirst build the filter and sort arguments that most tests pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using SyraZo.Common;
using SyraZo.Entities;
using SyraZo.IServices;
using Xunit;

namespace SyraZo.Tests
{
    [Collection("database")]
    public class ServiceTests
    {
        /// <summary>
        /// Sorts by ID descending, so here the row inserted last comes first.
        /// </summary>
        private static readonly List<SortOrder> NewestFirst = new List<SortOrder> { new SortOrder { Name = "ID", Descending = true } };

        /// <summary>
        /// Wraps one condition in a list. The value stays null for operators that take none, such
        /// as ISNULL.
        /// </summary>
        private static List<Parameter> Where(string name, ConditionType op, object value = null)
        {
            return new List<Parameter> { new Parameter { Name = name, Operator = op, Value = value } };
        }

        [Fact]
        public void VenuesAreSavedPagedByGroupAndDeleted()
        {
            Database.Clear("tBarInfo");
            var service = Global.GetInstance<IBarInfoService>();
            service.InsertEntity(new BarInfo { Code = "B1", Name = "一号店", GroupCode = "G1", ZoneCode = "350102" });
            service.InsertEntity(new BarInfo { Code = "B2", Name = "二号店", GroupCode = "G1", ZoneCode = "350102" });
            service.InsertEntity(new BarInfo { Code = "B3", Name = "三号店", ZoneCode = "350100" });

            Pagination<BarInfo> all = service.FindPagination(1, 2, null, NewestFirst);
            // RecordCount is the total match count, while Data holds only the two rows of page
            // one.
            Assert.Equal(3, all.RecordCount);
            Assert.Equal(new[] { "B3", "B2" }, all.Data.Select(b => b.Code));
            Assert.Equal(new[] { "B1" }, service.FindPagination(2, 2, null, NewestFirst).Data.Select(b => b.Code));
            // B3 was saved without a group, so it alone matches ISNULL.
            Assert.Equal(new[] { "B3" }, service.FindPagination(1, 10, Where("GroupCode", ConditionType.ISNULL), NewestFirst).Data.Select(b => b.Code));
            // Lower-case g1 still matches both G1 venues.
            Pagination<BarInfo> group = service.FindPagination(1, 10, Where("GroupCode", ConditionType.Equal, "g1"), NewestFirst);
            Assert.Equal(2, group.RecordCount);

            BarInfo b2 = service.FindOne(Where("Code", ConditionType.Equals, "B2"));
            // Deletes by a filter on ID rather than by entity.
            service.DeleteEntity(Where("ID", ConditionType.Equal, b2.ID));
            Assert.Null(service.FindOne(Where("Code", ConditionType.Equals, "B2")));
            Assert.Equal(2, service.Find().Count);
        }

        [Fact]
        public void LevelDetailsAreKeyedByLevelNameAndScheme()
        {
            Database.Clear("tLevelDetail");
            var service = Global.GetInstance<ICommonService<LevelDetail>>();
            // The key is Level, Name and Scheme together, so the same Level and Name under S2 is a
            // separate row.
            service.InsertEntity(new LevelDetail { ID = new LevelDetailKey { Level = 255, Name = "金卡", Scheme = "S1" }, Score = 100 });
            service.InsertEntity(new LevelDetail { ID = new LevelDetailKey { Level = 255, Name = "银卡", Scheme = "S1" }, Score = 50 });
            service.InsertEntity(new LevelDetail { ID = new LevelDetailKey { Level = 255, Name = "金卡", Scheme = "S2" }, Score = 10 });

            // Filters reach into the key by the path ID.Scheme. A SortOrder without Descending
            // sorts ascending, so 50 comes before 100.
            List<LevelDetail> s1 = service.Find(Where("ID.Scheme", ConditionType.Equal, "S1"), new List<SortOrder> { new SortOrder { Name = "Score" } });
            Assert.Equal(new[] { "银卡", "金卡" }, s1.Select(d => d.ID.Name));
            // IID is set on stored rows even though it is not part of the composite key.
            Assert.True(s1[0].IID > 0);

            // Level is given as a byte to match the key's type, and the three parts together pick
            // exactly one row.
            var key = new List<Parameter>
            {
                new Parameter { Name = "ID.Level", Operator = ConditionType.Equal, Value = (byte)255 },
                new Parameter { Name = "ID.Scheme", Operator = ConditionType.Equal, Value = "S2" },
                new Parameter { Name = "ID.Name", Operator = ConditionType.Equal, Value = "金卡" },
            };
            LevelDetail detail = service.FindOne(key);
            Assert.Equal(10, detail.Score);
            detail.Score = 20;
            service.UpdateEntity(detail);
            Assert.Equal(20, service.FindOne(key).Score);
            // Deletes by entity, leaving the two S1 rows.
            service.DeleteEntity(detail);
            Assert.Null(service.FindOne(key));
            Assert.Equal(2, service.Find().Count);
        }

        [Fact]
        public void AmountColumnsWhoseNamesEndInASpaceAreWrittenAndRead()
        {
            Database.Clear("tAccountMoney");
            var service = Global.GetInstance<ICommonService<AccountMoney>>();
            // The serial is stored AES-encrypted, so the lookup below uses the same encrypted
            // text.
            string serial = Crypto.AesText("350102199001011234");
            service.InsertEntity(new AccountMoney
            {
                ID = new AccountMoneyKeys { sBarCode = "B1", sSerialID = serial },
                BarCode = "B1", SerialID = serial, _SerialID = "X1", SMoney = Crypto.Des("800"), MoneyGuid = "M1",
            });
            AccountMoney money = service.FindOne(Where("SerialID", ConditionType.Equal, serial));
            // The decrypted amount can carry NUL padding, which Replace strips before comparing.
            Assert.Equal("800", DesHelper.DesDecrypt(money.SMoney).Replace("\0", ""));
            Assert.Equal("M1", money.MoneyGuid);
            Assert.Equal("B1", money.BarCode);
        }
    
        [Fact]
        public void LoginMatchesTheUpperCaseHashAgainstTheLowerCaseOneStored()
        {
            Database.Clear("tUser");
            var service = Global.GetInstance<IUserService>();
            // The stored hash is lower-case, while HashPasswordForStoringInConfigFile returns
            // upper-case hex, so Login must match them without regard to case.
            service.InsertEntity(new User { Name = "zhang", MD5Password = FormsAuthentication.HashPasswordForStoringInConfigFile("secret", "MD5").ToLower() });
            Assert.Equal("zhang", service.Login("zhang", FormsAuthentication.HashPasswordForStoringInConfigFile("secret", "MD5")).Name);
            // A wrong password gives null.
            Assert.Null(service.Login("zhang", FormsAuthentication.HashPasswordForStoringInConfigFile("wrong", "MD5")));
        }

        [Fact]
        public void RoleMenusComeFromTheRightsList()
        {
            Database.Clear("tRole");
            var service = Global.GetInstance<IRoleService>();
            // sRights "[1,3]" yields the menus with IDs 1 and 3, while a role with no rights gets
            // null.
            service.InsertEntity(new Role { Name = "店长", sRights = "[1,3]" });
            service.InsertEntity(new Role { Name = "访客" });
            // Sorting by ID makes roles[0] the first role saved.
            List<Role> roles = service.Find(null, new List<SortOrder> { new SortOrder { Name = "ID" } });
            Assert.Equal(new[] { "门店管理", "会员管理" }, service.GetMenus(roles[0].ID).OrderBy(m => m.ID).Select(m => m.Name));
            Assert.Null(service.GetMenus(roles[1].ID));
        }

        [Fact]
        public void VenuesAreTreedByAreaAndByGroup()
        {
            Database.Clear("tBarInfo", "tDic_Areas", "tBarGroup");
            var areas = Global.GetInstance<ICommonService<Area>>();
            areas.InsertEntity(new Area { ID = "350000", Name = "福建省" });
            areas.InsertEntity(new Area { ID = "350100", Name = "福州市", Province = "350000" });
            areas.InsertEntity(new Area { ID = "350102", Name = "鼓楼区", City = "350100" });
            var bars = Global.GetInstance<IBarInfoService>();
            // P, C and D sit at province, city and district codes, N has no zone and E an empty
            // one.
            bars.InsertEntity(new BarInfo { Code = "P", ZoneCode = "350000", GroupCode = "G1" });
            bars.InsertEntity(new BarInfo { Code = "C", ZoneCode = "350100", GroupCode = "G1" });
            bars.InsertEntity(new BarInfo { Code = "D", ZoneCode = "350102" });
            bars.InsertEntity(new BarInfo { Code = "N" });
            bars.InsertEntity(new BarInfo { Code = "E", ZoneCode = "" });

            Dictionary<string, TreeNode<BarInfo>> tree = bars.GetUsingArea();
            // Only the province is a top-level key; the city hangs under its Province and the
            // district under its City.
            Assert.Equal(new[] { "350000" }, tree.Keys);
            TreeNode<BarInfo> province = tree["350000"];
            Assert.Equal("福建省", province.Name);
            Assert.Equal("P", province.Data.Single().Code);
            Assert.Equal("C", province.Children["350100"].Data.Single().Code);
            Assert.Equal("鼓楼区", province.Children["350100"].Children["350102"].Name);
            Assert.Equal("D", province.Children["350100"].Children["350102"].Data.Single().Code);

            List<TreeNode<BarInfo>> groups = bars.GetUsingGroup();
            // Groups list as G1 then "未分组", and G1 holds P and C in insert order.
            Assert.Equal(new[] { "G1", "未分组" }, groups.Select(g => g.Name));
            Assert.Equal(new[] { "P", "C" }, groups[0].Data.Select(b => b.Code));

            var groupService = Global.GetInstance<IBarGroupService>();
            groupService.InsertEntity(new BarGroup { Code = "G1" });
            groupService.InsertEntity(new BarGroup { Code = "G2" });
            // The stored groups are wrapped by "全部" with ID -1 at the front and "未分组" with ID 0 at
            // the end.
            List<BarGroup> extra = groupService.GetExtraGroups();
            Assert.Equal(new[] { "全部", "G1", "G2", "未分组" }, extra.Select(g => g.Code));
            Assert.Equal(-1, extra[0].ID);
            Assert.Equal(0, extra[3].ID);
        }
    }
}
