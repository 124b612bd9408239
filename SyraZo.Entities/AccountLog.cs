/*
 * Maps tAccountLog, one row per booked operation. Each row holds type codes, a serial, amounts, a
 * time value, dates, and the user and console behind the operation. It has two identifiers: the
 * database identity ID and a separate sLogID text of up to 32 characters, which the mapping does
 * not generate.
 */
namespace SyraZo.Entities
{
    using System;
    using Castle.ActiveRecord;
    /// <summary>
    /// 用于AccountLog
    /// </summary>
    [ActiveRecord("tAccountLog")]
    public class AccountLog
    {
        [PrimaryKey(PrimaryKeyType.Identity, "iLogID")]
        public int ID { get; set; }
        [Property("sLogID", Length = 32)]
        public String sID { get; set; }
        [Property("tDateTime")]
        public DateTime DateTime { get; set; }
        /// <summary>
        /// BookType and OperType are plain int codes with no range set by the mapping.
        /// </summary>
        [Property("iBookType")]
        public int BookType { get; set; }
        [Property("iOperType")]
        public int OperType { get; set; }
        [Property("sSerialID", Length = 32)]
        public string SerialID { get; set; }
        [Property("sLevelName", Length = 64)]
        public string LevelName { get; set; }
        [Property("iCost")]
        public int Cost { get; set; }
        [Property("iMoney")]
        public int Money { get; set; }
        [Property("iDeposit")]
        public int Deposit { get; set; }
        [Property("iPresent")]
        public int Present { get; set; }
        [Property("iTime")]
        public int Time { get; set; }
        [Property("iIncrease")]
        public int Increase { get; set; }
        [Property("iExtraFee")]
        public int ExtraFee { get; set; }
        [Property("iDiscount")]
        public int Discount { get; set; }
        /// <summary>
        /// Score is an int here though AccountCenter keeps it as decimal, so fractions are lost
        /// when one is copied into the other.
        /// </summary>
        [Property("iScore")]
        public int Score { get; set; }
        [Property("tLimitDate")]
        public DateTime LimitDate { get; set; }
        [Property("iCash")]
        public int Cash { get; set; }
        /// <summary>
        /// Both byte-array columns have no length set and are stored as given.
        /// </summary>
        [Property("nLogCheck")]
        public Byte[] Check { get; set; }
        [Property("nAccount")]
        public Byte[] Account { get; set; }
        [Property("sRemark", Length = 128)]
        public string Remark { get; set; }
        /// <summary>
        /// UserName allows only 16 characters, fewer than the 50 allowed in AccountCenterReport.
        /// </summary>
        [Property("sUserName", Length = 16)]
        public string UserName { get; set; }
        [Property("sConsole", Length = 32)]
        public string Console { get; set; }
    }
}
