/*
 * Maps tAccountReport rows, one per card addition, recording who added the card, from which
 * console, and the money, present and deposit amounts. AccountID has the same long width as the
 * AccountCenter key. It ties a report row to an account by value only, with no mapped relation.
 */
namespace SyraZo.Entities
{
    using System;
    using Castle.ActiveRecord;

    /// <summary>
    /// 每添加一次卡，都会产生一个报表
    /// </summary>
    [ActiveRecord("tAccountReport")]
    public class AccountCenterReport
    {
        /// <summary>
        /// Unlike AccountCenter's long key, this identity key is an int.
        /// </summary>
        [PrimaryKey(PrimaryKeyType.Identity, "id")]
        public int ID { get; set; }
        [Property("tStartDate")]
        public DateTime StartDate { get; set; }
        [Property("sBarCode", Length = 64)]
        public string BarCode { get; set; }
        /// <summary>
        /// SerialID allows 64 characters here, wider than the 32 in AccountCenter, so longer values
        /// written here may not fit there.
        /// </summary>
        [Property("sSerialID", Length = 64)]
        public string SerialID { get; set; }
        [Property("sIDNumber", Length = 64)]
        public string IDNumber { get; set; }
        [Property("sTrueName", Length = 128)]
        public string TrueName { get; set; }
        /// <summary>
        /// CountType is a byte here but an int in AccountCenter, so values above 255 cannot be
        /// copied across without overflow.
        /// </summary>
        [Property("iCountType")]
        public byte CountType { get; set; }
        [Property("sLevelName", Length = 64)]
        public string LevelName { get; set; }
        [Property("tCreateDate")]
        public DateTime CreateDate { get; set; }
        [Property("sUserName", Length = 50)]
        public string UserName { get; set; }
        [Property("sConsole", Length = 50)]
        public string Console { get; set; }
        [Property("iMoney")]
        public int Money { get; set; }
        [Property("iPresent")]
        public int Present { get; set; }
        [Property("iDeposit")]
        public int Deposit { get; set; }
        [Property("tCreateTime")]
        public DateTime CreateTime { get; set; }
        [Property("sSerialIDDes")]
        public string SerialIDDes { get; set; }
        [Property("iAccountID")]
        public long AccountID { get; set; }
        [Property("iSecond")]
        public int Second { get; set; }
    }
}
