/*
 * Maps database tables to plain classes through Castle ActiveRecord attributes, and adds a few
 * unmapped classes for paging, trees and report rows. Each [ActiveRecord] class names its table,
 * and each [Property] or [PrimaryKey] names a column and sometimes a length or not-null rule.
 * Members without a mapping attribute are not loaded or saved by ActiveRecord and must be filled
 * by other code. LevelDetail uses LevelDetailKey as a composite key, so that key class supplies
 * value equality and hashing. Password fields on User carry [ScriptIgnore] so JavaScriptSerializer
 * output leaves them out.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Castle.ActiveRecord;

namespace SyraZo.Entities
{

    /// <summary>
    /// Maps one row of tHandOver. The key is the identity column iTeamID, so the database assigns
    /// ID on insert.
    /// </summary>
    [ActiveRecord("tHandOver")]
    public class HandOver
    {
        [PrimaryKey(Column = "iTeamID", Generator = PrimaryKeyType.Identity)]
        public int ID { get; set; }
        [Property(Column = "sTeamName", Length = 32)]
        public string Name { get; set; }
        
        [Property(Column = "sConsole", Length = 64)]
        public string Console { get; set; }
        
        [Property(Column = "sBarCode", Length = 64)]
        public string BarCode { get; set; }        
        
        
        /// <summary>
        /// BarName and GroupCode have no mapping attribute, so they stay null after a load and are
        /// never written back.
        /// </summary>
        public string BarName { get; set; }
        public string GroupCode { get; set; }
        
        [Property(Column = "iLastMoney")]
        public int LastMoney { get; set; }
        
        [Property(Column = "iLastLeave")]
        public int LastLeave { get; set; }
        
        [Property(Column = "iMoney")]
        public int Money { get; set; }
        
        [Property(Column = "iTemp")]
        public int Temp { get; set; }
        
        [Property(Column = "iCost")]
        public int Cost { get; set; }
        
        [Property(Column = "iDeposit")]
        public int Deposit { get; set; }
        
        [Property(Column = "iNegDeposit")]
        public int NegDeposit { get; set; }
        
        [Property(Column = "iChainCost")]
        public int ChainCost { get; set; }
        
        [Property(Column = "iChainDeposit")]
        public int ChainDeposit { get; set; }
        
        [Property(Column = "iTradeIn")]
        public int TradeIn { get; set; }
        
        [Property(Column = "iTradeOut")]
        public int TradeOut { get; set; }
        
        [Property(Column = "iIncrease")]
        public int Increase { get; set; }
        
        [Property(Column = "iTmpExtraFee")]
        public int TmpExtraFee { get; set; }
        
        [Property(Column = "iExtraFee")]
        public int ExtraFee { get; set; }
        
        [Property(Column = "iCash")]
        public int Cash { get; set; }
        
        [Property(Column = "iReal")]
        public int Real { get; set; }
        
        [Property(Column = "iUpPay")]
        public int UpPay { get; set; }
        
        [Property(Column = "iLeave")]
        public int Leave { get; set; }
        
        [Property(Column = "iTotal")]
        public int Total { get; set; }
        
        [Property(Column = "tStartTime")]
        public DateTime StartTime { get; set; }
        
        [Property(Column = "tStopTime")]
        public DateTime StopTime { get; set; }
        
        [Property(Column = "sOUserName", Length = 16)]
        public string OUserName { get; set; }
        
        [Property(Column = "sNUserName", Length = 16)]
        public string NUserName { get; set; }
        
        [Property(Column = "sRemark", Length = 256)]
        public string Remark { get; set; }
        
        /// <summary>
        /// Raw bytes from nHandOverCheck, mapped as a byte array with no decoding here.
        /// </summary>
        [Property(Column = "nHandOverCheck")]
        public Byte[] HandOverCheck { get; set; }

        [Property(Column = "iCloud")]
        public Byte Cloud { get; set; }
    }
    

    /// <summary>
    /// Maps tLevelDetail, with its identity made of Level, Name and Scheme in LevelDetailKey rather
    /// than a single column.
    /// </summary>
    [ActiveRecord("tLevelDetail")]
    public class LevelDetail
    {
        [CompositeKey]
        public LevelDetailKey ID { get; set; }
        [Property(Column = "iCountType")]
        public byte CountType { get; set; }
        [Property(Column = "iScore")]
        public int Score { get; set; }
        [Property(Column = "iToScore")]
        public int ToScore { get; set; }
        [Property(Column = "iFeeDisc")]
        public int FeeDisc { get; set; }
        [Property(Column = "iSaleDisc")]
        public int SaleDisc { get; set; }
        [Property(Column = "bAutoUp")]
        public bool AutoUp { get; set; }
        [Property(Column = "bAutoDown")]
        public bool AutoDown { get; set; }
        [Property(Column = "sRemark")]
        public string Remark { get; set; }

        [Property(Column = "LevelDGuid")]
        public string LevelDGuid { get; set; }

        /// <summary>
        /// The attribute sets Insert and Update to false, so this column is not written on insert
        /// or update.
        /// </summary>
        [KeyProperty(Column = "iID", Update = false, Insert = false)]
        public int IID { get; set; }
        
    }

    
    /// <summary>
    /// Composite key class for LevelDetail. It is marked [Serializable] and overrides Equals and
    /// GetHashCode so two keys with the same three values count as the same row.
    /// </summary>
    [Serializable]
    public class LevelDetailKey
    {
        [KeyProperty(Column = "iLevel")]
        public byte Level { get; set; }
        [KeyProperty(Column = "sLevelName")]
        public string Name { get; set; }
        [KeyProperty(Column = "sLevelScheme")]
        public string Scheme { get; set; }
        /// <summary>
        /// With Level 3, Name "Gold" and Scheme "Default" this returns "3:Gold:Default"; a null
        /// Name or Scheme gives an empty segment.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}:{1}:{2}", Level, Name, Scheme);
        }

        /// <summary>
        /// A null argument or another runtime type, including a subclass, gives false. The same
        /// reference gives true at once, and otherwise all three parts are compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            if (obj == this)
            {
                return true;
            }
            var other = (LevelDetailKey)obj;
            // Two null Names match through the == test, and a null Name against a non-null one
            // fails both tests, so null only equals null. Scheme follows the same rule.
            return (Level == other.Level) && (((Name == other.Name) || ((Name != null) && Name.Equals(other.Name))) && ((Scheme == other.Scheme) || ((Scheme != null) && Scheme.Equals(other.Scheme))));
        }

        public override int GetHashCode()
        {
            // XORs the three part hashes and uses 0 for a null string, so keys that are equal
            // under Equals always hash alike. Swapping Name and Scheme values gives the same hash,
            // which only causes a collision.
            return Level.GetHashCode() ^ (Name != null ? Name.GetHashCode() : 0) ^ (Scheme != null ? Scheme.GetHashCode() : 0);
        }
    }



    /// <summary>
    /// Maps tLevelScheme with a database-assigned long key.
    /// </summary>
    [ActiveRecord("tLevelScheme")]
    public class LevelScheme
    {
        [PrimaryKey(Column = "iSchemeID", Generator = PrimaryKeyType.Identity)]
        public long ID { get; set; }
        [Property(Column = "sLevelScheme", Length = 32)]
        public string Name { get; set; }
        [Property(Column = "bAdd")]
        public bool Add { get; set; }
        [Property(Column = "bEdit")]
        public bool Edit { get; set; }
        [Property(Column = "bDelete")]
        public bool Delete { get; set; }

        [Property(Column = "LevelSGuid")]
        public string LevelSGuid { get; set; }

        /// <summary>
        /// Not mapped, so a loaded scheme has Details null until other code sets it.
        /// </summary>
        public List<LevelDetail> Details { get; set; }
    }
    

    /// <summary>
    /// The key iID has no Generator, unlike most keys in this file.
    /// </summary>
    [ActiveRecord("tMemberDayDetail")]
    public class MemberDayDetail
    {
        [PrimaryKey(Column = "iID")]
        public int IID { get; set; }
        [Property(Column = "sMDScheme")]
        public string MDScheme { get; set; }
        [Property(Column = "iType")]
        public int Type { get; set; }
        [Property(Column = "sValue")]
        public string Value { get; set; }
        [Property(Column = "MDDGUID")]
        public string MDDGUID { get; set; }
    }
    

    /// <summary>
    /// The scheme name itself, up to 64 characters, is the primary key, so renaming a scheme means
    /// changing its key.
    /// </summary>
    [ActiveRecord("tMemberDayScheme")]
    public class MemberDayScheme
    {
        [PrimaryKey(Column = "sMDScheme", Length = 64)]
        public string Name { get; set; }
        [Property(Column = "bAdd")]
        public bool Add { get; set; }
        [Property(Column = "bEdit")]
        public bool Edit { get; set; }
        [Property(Column = "bDel")]
        public bool Delete { get; set; }
        [Property(Column = "MDSGUID")]
        public string MDSGUID { get; set; }

        /// <summary>
        /// Not mapped, so ActiveRecord neither loads nor saves these details with the scheme.
        /// </summary>
        public List<MemberDayDetail> Details { get; set; }
    }



    /// <summary>
    /// Maps tMenuList. Menus form a tree through Parent, which holds another row's ID as a plain
    /// int rather than a mapped relation.
    /// </summary>
    [ActiveRecord("tMenuList")]
    public class Menu
    {
       
        [PrimaryKey(Column="iID",Generator=PrimaryKeyType.Identity)]
        public int ID { get; set; }
        
        /// <summary>
        /// Stored as an int, so no foreign key object is loaded.
        /// </summary>
        [Property(Column="iParentID")]
        public int Parent { get; set; }
        
        [Property(Column="sMenuName",Length=30)]
        public string Name { get; set; }
        
        [Property(Column="sURL",Length=250)]
        public string URL { get; set; }
        
        [Property(Column="dtCreateDate")]
        public DateTime CreateDate { get; set; }
        
        [Property(Column="dtEditDate")]
        public DateTime EditDate { get; set; }

        [Property(Column="iCreator")]
        public int Creator { get; set; }
        
        [Property(Column="iEditor")]
        public int Editor { get; set; }
        
        [Property(Column="iPriority")]
        public int Priority { get; set; }
        
        [Property(Column="iStatus")]
        public int Status { get; set; }

        [Property(Column="bInClient")]
        public bool InClient { get; set; }

        [Property(Column ="bLoadGroup")]
        public bool LoadGroup { get; set; }
        
    }

    /// <summary>
    /// Not mapped; one row of online counts, with the moment held as text in DateTime and the hour
    /// as a number.
    /// </summary>
    public class OnlineItem
    {
        public string DateTime { get; set; }
        public int Hour { get; set; }
        public int Members { get; set; }
        
    }
    
    /// <summary>
    /// Not mapped; carries one page in Data together with the total RecordCount and the PageIndex
    /// and PageSize that chose it.
    /// </summary>
    public class Pagination<T>
    {
        public int RecordCount { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public List<T> Data { get; set; }
    }
	
	/// <summary>
	/// Not mapped by ActiveRecord. Every property is private, so only code inside this class can
	/// reach them.
	/// </summary>
	[Serializable]
    public class TBarAccountLog
    {
		private string fsLogID 			{ get; set; }
		private string fsBarCode 		{ get; set; }
		private DateTime ftDateTime		{ get; set; }
		private int fiBookType 			{ get; set; }
		private int fiOperType 			{ get; set; }
		private string fsSerialID 		{ get; set; }
		private string fsLevelName 		{ get; set; }
		private int fiCost 				{ get; set; }
		private int fiMoney 			{ get; set; }
		private int fiDeposit 			{ get; set; }
		private int fiPresent 			{ get; set; }
		private int fiTime 				{ get; set; }
		private int fiIncrease 			{ get; set; }
		private int fiExtraFee 			{ get; set; }
		private int fiDiscount 			{ get; set; }
		private int fiScore 			{ get; set; }
		private DateTime ftLimitDate 	{ get; set; }
		private int fiCash 				{ get; set; }
		private byte[] fnLogCheck 		{ get; set; }
		private byte[] fnAccount 		{ get; set; }
		private string fsRemark 		{ get; set; }
		private string fsUserName 		{ get; set; }
		private string fsConsole 		{ get; set; }
    }

    /// <summary>
    /// Maps tClearData_LOG; the column lengths run from 50 for remark up to 4000 for clearDesc.
    /// </summary>
    [ActiveRecord("tClearData_LOG")]
    public class TClearData_LOG
    {
        [PrimaryKey(Column = "id", Generator = PrimaryKeyType.Identity)]
        public int ID { get; set; }

        [Property(Column = "operUser", Length = 500)]
        public string OperUser { get; set; }

        [Property(Column = "OperTime")]
        public DateTime OperTime { get; set; }

        [Property(Column = "backupFile", Length = 500)]
        public string BackupFile { get; set; }

        [Property(Column = "clearDesc", Length = 4000)]
        public string ClearDesc { get; set; }

        [Property(Column = "remark", Length = 50)]
        public string Remark { get; set; }
    }
    
    /// <summary>
    /// Not mapped; a node keyed by child name in Children, with ID typed as object so any key type
    /// fits.
    /// </summary>
    public class TreeNode<T>
    {
        public object ID { get; set; }
        public string Name { get; set; }
        public Dictionary<string, TreeNode<T>> Children { get; set; }   //nullable
        public List<T> Data { get; set; }   //nullable
    }

    /// <summary>
    /// Not mapped; a plain record of a data type, a Guid string, a DelFlag number and a remark.
    /// </summary>
    public class UploadYumWeb
    {
        public string DataType { get; set; }

        public string Guid { get; set; }

        public int DelFlag { get; set; }

        public string Remark { get; set; }
    }

    /// <summary>
    /// Maps tMgt_UserLog. Properties marked [Property] with no Column take their column name from
    /// the property name.
    /// </summary>
    [ActiveRecord("tMgt_UserLog")]
    public class UserLog
    {
        [PrimaryKey(Column="UserLogID",Generator=PrimaryKeyType.Identity)]
        public int ID { get; set; }
        
        [Property]
        public int UserID { get; set; }
        
        [Property]
        public int Type { get; set; }

        [Property(Length = 20)]
        public string IP { get; set; }

        [Property(Length = 200)]
        public string Detailed { get; set; }

        [Property]
        public DateTime CreateDate { get; set; }

        [Property]
        public int Week { get; set; }

        
    }


    /// <summary>
    /// C# numbers these members 0, 1 and 2 in order, so reordering them changes the stored value of
    /// OperateLog.Operate.
    /// </summary>
    public enum OperateType
    {
        Insert, Modify, Delete
    }

    /// <summary>
    /// Maps tOperateLog. The key uses the property name ID as its column, and the identity
    /// generator fills it.
    /// </summary>
    [ActiveRecord("tOperateLog")]
    public class OperateLog
    {
        [PrimaryKey(Generator=PrimaryKeyType.Identity)]
        public int ID { get; set; }

        /// <summary>
        /// OldInfo and NewInfo have no length set, unlike OperatorName and EntityType, which are
        /// capped at 30.
        /// </summary>
        [Property]
        public string OldInfo { get; set; }

        [Property]
        public string NewInfo { get; set; }

        [Property(NotNull = true)]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Stored from the OperateType enum and required to be present.
        /// </summary>
        [Property(NotNull = true)]
        public OperateType Operate { get; set; }

        [Property(NotNull = true)]
        public int Operator { get; set; }

        [Property(Length = 30)]
        public string OperatorName { get; set; }

        [Property(Length = 30)]
        public string EntityType { get; set; }
    }

    /// <summary>
    /// Maps tRole. The rights are held twice: as bytes in nRights and as text in sRights, both
    /// named after the property.
    /// </summary>
    [ActiveRecord("tRole")]
    public class Role
    {
        [PrimaryKey(Column="iID",Generator=PrimaryKeyType.Identity)]
        public int ID { get; set; }

        [Property(Column="sRole",Length=32)]
        public string Name { get; set; }

        [Property]
        public byte[] nRights { get; set; }

        [Property(Length = 800)]
        public string sRights { get; set; }

        [Property(Column="sZoneCode",Length=128)]
        public string ZoneCode { get; set; }

        [Property(Column="sGroupCode",Length=128)]
        public string GroupCode { get; set; }

        /// <summary>
        /// Not mapped, so the menu list stays null after a load unless other code fills it.
        /// </summary>
        public List<SyraZo.Entities.Menu> Entities { get; set; }

        [Property(Column="RoleGuid", Length=128)]
        public string RoleGuid { get; set; }
    }

    /// <summary>
    /// Maps tRoleArea, pairing a role name with a zone code as text, with no mapped relation to
    /// Role or Zone.
    /// </summary>
    [ActiveRecord("tRoleArea")]
    public class RoleArea
    {
        [PrimaryKey(Column="iID",Generator=PrimaryKeyType.Identity)]
        public int ID { get; set; }

        [Property(Column="sZoneCode", Length=128)]
        public string ZoneCode { get; set; }

        [Property(Column="sRole", Length=50)]
        public string Role { get; set; }

    }


    /// <summary>
    /// Maps tRuleDetail. StartSecond and StopSecond come from iUseTimeB and iUseTimeE as whole
    /// numbers.
    /// </summary>
    [ActiveRecord("tRuleDetail")]
    public class RuleDetail
    {
        [PrimaryKey(Column = "iID",Generator=PrimaryKeyType.Identity)]
        public int ID { get; set; }

        [Property(Column = "bBoRate")]
        public bool BoRate { get; set; }

        [Property(Column = "iUseDays")]
        public int UseDays { get; set; }

        [Property(Column = "iUseTimeB")]
        public int StartSecond { get; set; }

        [Property(Column = "iUseTimeE")]
        public int StopSecond { get; set; }

        [Property(Column = "iPrice")]
        public int Price { get; set; }

        [Property(Column="sRuleScheme", Length = 64)]
        public string Scheme { get; set; }
        
        [Property(Column = "RuleDGuid", Length = 64)]
        public string RuleDGuid { get; set; }

        /// <summary>
        /// DayNames, StartTime and StopTime are not mapped, so they are empty after a load and
        /// never saved.
        /// </summary>
        public string DayNames { get; set; }
        public string StartTime { get; set; }
        public string StopTime { get; set; }
    }

    /// <summary>
    /// Maps tRuleScheme. Option holds the raw nChainOpt bytes, while Data and Details are not
    /// mapped.
    /// </summary>
    [ActiveRecord("tRuleScheme")]
    public class RuleScheme
    {
        [PrimaryKey(Column="iSchemeID", Generator = PrimaryKeyType.Identity)]
        public int ID { get; set; }

        [Property(Column="sRuleScheme", NotNull=false, Length = 32)]
        public string Scheme { get; set; }

        [Property(Column = "RuleSGuid", NotNull = false, Length = 32)]
        public string RuleSGuid { get; set; }

        [Property(Column="nChainOpt", NotNull = false)]
        public byte[] Option{ get; set; }

        /// <summary>
        /// Not mapped, so nothing in this class fills Data from the Option bytes.
        /// </summary>
        public OptionData Data{ get; set; }

        public List<RuleDetail> Details { get; set; }
    }
    /// <summary>
    /// Not mapped. iUnit and iMinFee are doubles despite their prefix, so they can hold fractions
    /// while the other members are ints.
    /// </summary>
    public class OptionData
    {
        public int iFirstType{ get; set; }
        public int iIgnoreTime{ get; set; }
        public int iHalfIgnore{ get; set; }
        public int iCarry{ get; set; }
        public double iUnit{ get; set; }
        public double iMinFee{ get; set; }
        public int iRebate{ get; set; }
    }
    
    /// <summary>
    /// Maps tUser with an identity key and mostly nullable columns.
    /// </summary>
    [ActiveRecord("tUser")]
    public class User
    {
       
        [PrimaryKey(Column="iID",Generator=PrimaryKeyType.Identity)]
        public int ID { get; set; }
        
        [Property(Column = "sUserName", NotNull=false, Length = 16)]
        public string Name { get; set; }
        
        /// <summary>
        /// [ScriptIgnore] keeps this value out of JavaScriptSerializer output while it is still
        /// loaded and saved.
        /// </summary>
        [Property(Column = "sPassword", NotNull=false, Length = 64)]
        [ScriptIgnore]
        public string Password { get; set; }
        
        [Property(Column = "sRole", NotNull=false, Length = 32)]
        public string Role { get; set; }
        
        [Property(Column = "sConsole", NotNull=false, Length = 32)]
        public string Console { get; set; }

        [Property(Column = "sSerialID", NotNull=false, Length = 32)]
        public string SerialID { get; set; }

        [Property(Column = "iSource", NotNull=false)]
        public int Source { get; set; }

        /// <summary>
        /// Also left out of JavaScriptSerializer output by [ScriptIgnore], like Password.
        /// </summary>
        [Property(Column = "sMD5Password", NotNull=false, Length = 64)]
        [ScriptIgnore]
        public string MD5Password { get; set; }

        /// <summary>
        /// Stored as one text column of up to 1024 characters; the mapped menu objects are not kept
        /// here.
        /// </summary>
        [Property(Column = "sMenus", NotNull=false, Length = 1024)]
        public string Menus { get; set; }

        /// <summary>
        /// Not mapped; this list is only set by other code, separate from the Menus text.
        /// </summary>
        public List<SyraZo.Entities.Menu> Entities { get; set; }

        [Property(Column="UserGuid", Length=64)]
        public string UserGuid { get; set; }
    }

    /// <summary>
    /// Not mapped; one row of usage time per SerialID, with bar and group details copied in.
    /// </summary>
    public class UseTimeItem
    {
        public string GroupCode { get; set; }
        public string BarCode { get; set; }
        public string BarName { get; set; }
        public string TrueName { get; set; }
        public string SerialID { get; set; }
        public int Time { get; set; }
    }

    /// <summary>
    /// Maps tZone. The key is the text code sZoneCode, while iZoneID is an ordinary required
    /// column, so Code identifies a zone.
    /// </summary>
    [ActiveRecord("tZone")]
    public class Zone
    {
        [Property(Column = "iZoneID", NotNull = true)]
        public int ID { get; set; }
        [PrimaryKey(Column = "sZoneCode", Length = 16)]
        public string Code { get; set; }
        [Property(Column="sZoneName", Length=64)]
        public string Name { get; set; }
    }
}
