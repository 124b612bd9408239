/*
 * Castle ActiveRecord entity mapped to table tBarInfo, one row per record, keyed by the int
 * identity column iChainID. Each persisted property names its column, and every string property
 * sets a Length. Code is the only property marked NotNull. ZoneName has no attribute, so the
 * mapping never loads or saves it, and it stays null unless code assigns it.
 */
using System;
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tBarInfo")]
    public class BarInfo
    {
        /// <summary>
        /// This is an identity key, so the database assigns the value on insert and a new object
        /// leaves ID at 0.
        /// </summary>
        [PrimaryKey(PrimaryKeyType.Identity, Column = "iChainID")]
        public int ID { get; set; }
        [Property(Column = "sBarCode", NotNull = true, Length = 32)]
        public string Code { get; set; }
        [Property(Column = "sBarName", Length = 32)]
        public string Name { get; set; }
        [Property(Column = "sWenHuaID", Length = 32)]
        public string WenHuaID { get; set; }
        [Property(Column = "sGongAnID", Length = 32)]
        public string GongAnID { get; set; }
        [Property(Column = "sGongShangID", Length = 32)]
        public string GongShangID { get; set; }
        [Property(Column = "sAddress", Length = 128)]
        public string Address { get; set; }

        [Property(Column = "sZipCode", Length = 16)]
        public string ZipCode { get; set; }

        [Property(Column = "iClient")]
        public int Client { get; set; }

        [Property(Column = "sBarPhone", Length = 32)]
        public string BarPhone { get; set; }

        [Property(Column = "sBarAddress", Length = 128)]
        public string BarAddress { get; set; }

        [Property(Column = "sOwnerName", Length = 32)]
        public string OwnerName { get; set; }

        [Property(Column = "sOwnerPhone", Length = 32)]
        public string OwnerPhone { get; set; }

        [Property(Column = "sAdminName", Length = 32)]
        public string AdminName { get; set; }

        [Property(Column = "sAdminPhone", Length = 32)]
        public string AdminPhone { get; set; }

        [Property(Column = "iStatus")]
        public int Status { get; set; }

        [Property(Column = "sAccount", Length = 32)]
        public string Account { get; set; }

        [Property(Column = "sPassword", Length = 32)]
        public string Password { get; set; }

        [Property(Column = "sAuthCode", Length = 128)]
        public string AuthCode { get; set; }

        [Property(Column = "iBindType")]
        public int BindType { get; set; }

        /// <summary>
        /// Allows 1024 characters, far wider than the other text columns here, which range from 16
        /// to 128.
        /// </summary>
        [Property(Column = "sIP", Length = 1024)]
        public string IP { get; set; }

        [Property(Column = "sHardwareCode", Length = 32)]
        public string HardwareCode { get; set; }

        /// <summary>
        /// The lengths of 16 for the zone code and 64 for the group code match sZoneCode and
        /// sGroupCode in tEverydayBookStastic.
        /// </summary>
        [Property(Column = "sZoneCode", Length = 16)]
        public string ZoneCode { get; set; }

        [Property(Column = "sGroupCode", Length = 64)]
        public string GroupCode { get; set; }

        /// <summary>
        /// The scheme columns hold names as text. sChainScheme and sDepositScheme also appear as
        /// columns of tChainScheme and tDepositScheme.
        /// </summary>
        [Property(Column = "sChainScheme", Length = 64)]
        public string ChainScheme { get; set; }

        [Property(Column = "sRuleScheme", Length = 64)]
        public string RuleScheme { get; set; }

        [Property(Column = "sDepositScheme", Length = 64)]
        public string DepositScheme { get; set; }

        /// <summary>
        /// CreateDate is a non-nullable DateTime, so an object never given a date holds
        /// DateTime.MinValue.
        /// </summary>
        [Property(Column = "dtCreateDate")]
        public DateTime CreateDate { get; set; }

        [Property(Column = "iIsValid")]
        public int IsValid { get; set; }

        [Property(Column = "sLevelScheme", Length = 64)]
        public string LevelScheme { get; set; }

        public string ZoneName { get; set; }

        [Property(Column = "iIsUpdateMember")]
        public int IsUpdateMember { get; set; }

        [Property(Column = "iExport")]
        public int Export { get; set; }
    }
}
