/*
 * Maps one account row of the tAccountCenter table through Castle ActiveRecord. The row has an
 * identity key, card and personal text columns, whole-number money columns, and a decimal score
 * and cash total. Several members have no mapping attribute, so they are never read from or
 * written to a column: the decrypted serial, the summed amounts, the hid card text and the
 * per-barcode detail list. They keep their default values unless other code sets them.
 */
namespace SyraZo.Entities
{
    using System;
    using Castle.ActiveRecord;
    using System.Collections.Generic;
    /// <summary>
    /// 用于同步AccountCenter
    /// </summary>    
    [ActiveRecord("tAccountCenter")]
    public class AccountCenter
    {
        /// <summary>
        /// Identity key, so the database assigns it on insert and it is 0 on a new unsaved object.
        /// </summary>
        [PrimaryKey(PrimaryKeyType.Identity, "iAccountID")]
        public long ID { get; set; }
        [Property("sBarCode", Length = 64)]
        public string BarCode { get; set; }
        /// <summary>
        /// Both serial columns have NotNull set, so each needs a value before the row is saved.
        /// </summary>
        [Property("sSerialID", Length = 32, NotNull = true)]
        public string SerialID { get; set; }
        [Property("_sSerialID", Length = 32, NotNull = true)]
        public string _SerialID { get; set; }
        /// <summary>
        /// This has no mapping attribute, so the value is never stored with the row.
        /// </summary>
        public String TrueSerialID { get; set; }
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
        /// <summary>
        /// DateTime is a value type, so an unset date is DateTime.MinValue rather than null; the
        /// same holds for LimitDate.
        /// </summary>
        [Property("tCreateDate")]
        public DateTime CreateDate { get; set; }
        [Property("sLevelName", Length = 64)]
        public string LevelName { get; set; }
        /// <summary>
        /// The amounts are whole integers here, while Score and TotalCash are decimal, so fractions
        /// survive only in those two.
        /// </summary>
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
        [Property("iScore")]
        public decimal Score { get; set; }
        [Property("tLimitDate")]
        public DateTime LimitDate { get; set; }
        [Property("sGroupCode", Length = 64)]
        public string GroupCode { get; set; }
        [Property("iTotalCash")]
        public decimal TotalCash { get; set; }//已经几个cash的总和，用来计算返还押金
        /// <summary>
        /// These three totals have no column and stay 0 unless other code sums them.
        /// </summary>
        public int SumPresent { get; set; }//全部赠送的钱
        public int SumDeposit { get; set; }//全部押金
        public int SumMoney { get; set; }//全部钱
        public String HidCard { get; set; }//代替shutid
        /// <summary>
        /// The byte array has no length set and is stored as given.
        /// </summary>
        [Property("nAccount")]
        public Byte[] Account { get; set; }//备用
        [Property("CenterGuid", Length = 40)]
        public string CenterGuid { get; set; }//唯一ID
        /// <summary>
        /// This is a public field, not a property, and has no mapping. It is null until assigned,
        /// so check it before iterating.
        /// </summary>
        public List<AccountDetail> Accountdetail;//账户详情
    }
}
