/*
 * Maps tAccountOnline, which has the same person, card and money columns as AccountCenter. It adds
 * a link guid, a required barcode in use, an activation time, a first type code and a finish flag.
 * Members without a mapping attribute hold summed amounts, the decrypted serial, the hid card text
 * and detail rows. They are not stored and keep their defaults unless other code sets them.
 */
namespace SyraZo.Entities
{
    using System;
    using Castle.ActiveRecord;
    using System.Collections.Generic;
    /// <summary>
    /// 按照ID进行同步
    /// </summary>
    [ActiveRecord("tAccountOnline")]
    public class AccountOnline
    {
        /// <summary>
        /// Identity key of type long, assigned by the database on insert.
        /// </summary>
        [PrimaryKey(PrimaryKeyType.Identity, "iOnlineID")]
        public long ID { get; set; }
        [Property("sBarCode", Length = 64)]
        public string BarCode { get; set; }
        /// <summary>
        /// Both serial columns have NotNull set and need values before saving.
        /// </summary>
        [Property("sSerialID", Length = 32, NotNull = true)]
        public string SerialID { get; set; }
        [Property("_sSerialID", Length = 32, NotNull = true)]
        public string _SerialID { get; set; }
        [Property("sPassword", Length = 128)]
        public string Password { get; set; }
        [Property("sTrueName", Length = 128)]
        public string TrueName { get; set; }
        [Property("sIDType", Length = 32)]
        public string IDType { get; set; }
        [Property("sIDNumber", Length = 128)]
        public string IDNumber { get; set; }
        [Property("sSex", Length = 8)]
        public string Sex { get; set; }
        [Property("sBirthday", Length = 8)]
        public string Birthday { get; set; }
        [Property("sNation", Length = 32)]
        public string Nation { get; set; }
        [Property("sCountry", Length = 32)]
        public string Country { get; set; }
        [Property("sAddress", Length = 128)]
        public string Address { get; set; }
        [Property("sDepartment", Length = 128)]
        public string Department { get; set; }
        [Property("sCompanyID", Length = 32)]
        public string CompanyID { get; set; }
        [Property("tCreateDate")]
        public DateTime CreateDate { get; set; }
        [Property("sLevelName", Length = 64)]
        public string LevelName { get; set; }
        [Property("iCountType")]
        public int CountType { get; set; }
        [Property("iCost")]
        public int Cost { get; set; }
        [Property("iMoney")]
        public int Money { get; set; }
        [Property("iDeposit")]
        public int Deposit { get; set; }
        [Property("iPresent")]
        public int Present { get; set; }
        [Property("iIncrease")]
        public int Increase { get; set; }
        [Property("iExtraFee")]
        public int ExtraFee { get; set; }
        [Property("iDiscount")]
        public int Discount { get; set; }
        /// <summary>
        /// Score is decimal here as in AccountCenter, while the other amounts are whole ints.
        /// </summary>
        [Property("iScore")]
        public decimal Score { get; set; }
        [Property("tLimitDate")]
        public DateTime LimitDate { get; set; }
        [Property("sLinkGuid", Length = 64)]
        public string LinkGuid { get; set; }
        [Property("sGroupCode", Length = 64)]
        public string GroupCode { get; set; }
        /// <summary>
        /// UseBarCode is required, unlike BarCode, so a row cannot be saved with it null.
        /// </summary>
        [Property("sUseBarCode", Length = 64, NotNull = true)]
        public string UseBarCode { get; set; }
        /// <summary>
        /// ActiveTime is a non-nullable DateTime, so an unset value is DateTime.MinValue.
        /// </summary>
        [Property("dtActiveTime")]
        public DateTime ActiveTime { get; set; }
        [Property("iFirstType")]
        public int FirstType { get; set; }
        /// <summary>
        /// bFinish maps to a bool, so the flag holds only true or false.
        /// </summary>
        [Property("bFinish")]
        public bool IsFinish { get; set; }
        [Property("nAccount")]
        public Byte[] Account { get; set; }//备用
        /// <summary>
        /// These values have no column and are 0 unless other code fills them.
        /// </summary>
        public int SumPresent { get; set; }//赠送的钱
        public int SumDeposit { get; set; }//押金总和
        public int SumMoney { get; set; }//所有钱总和
        public string TrueSerialID { get; set; }//解密真实
        public string HidCard { get; set; }//代替shutid
        /// <summary>
        /// Public field with no mapping; it is null until assigned.
        /// </summary>
        public List<AccountDetail> Accountdetail;//明细
    }
}
