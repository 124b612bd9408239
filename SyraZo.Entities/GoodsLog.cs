/*
 * Castle ActiveRecord entity for table tGoodsLog, keyed by a 64-bit identity in iLogID, with a
 * separate text ID in sLogID. Each row records one goods operation: item ID, name, sort and unit,
 * price and amount, provider, serial ID, pay type, and the figures Money, Real, Back and Cash. It
 * also holds a binary check column, a remark, a user and a console.
 */
using System;
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tGoodsLog")]
    public class GoodsLog
    {
        [PrimaryKey(PrimaryKeyType.Identity, Column = "iLogID")]
        public long ID { get; set; }

        [Property(Column = "sLogID", Length = 32)]
        public string LogID { get; set; }

        [Property(Column = "tDateTime")]
        public DateTime DateTime { get; set; }

        [Property(Column = "iBookType")]
        public int BookType { get; set; }

        [Property(Column = "iOperType")]
        public int OperType { get; set; }

        [Property(Column = "sGoodsID", Length = 32)]
        public string GoodsID { get; set; }

        [Property(Column = "sGoodsName", Length = 64)]
        public string GoodsName { get; set; }

        [Property(Column = "sGoodSort", Length = 32)]
        public string GoodSort { get; set; }

        [Property(Column = "sUnit", Length = 16)]
        public string Unit { get; set; }

        /// <summary>
        /// Price and Amount are integers, and nothing here ties them to Money.
        /// </summary>
        [Property(Column = "iPrice")]
        public int Price { get; set; }

        [Property(Column = "iAmount")]
        public int Amount { get; set; }

        [Property(Column = "sProvider", Length = 128)]
        public string Provider { get; set; }

        [Property(Column = "sSerialID", Length = 32)]
        public string SerialID { get; set; }

        [Property(Column = "iPayType")]
        public int PayType { get; set; }

        [Property(Column = "iMoney")]
        public int Money { get; set; }

        /// <summary>
        /// Money, Real, Back and Cash are separate columns; this class computes none of them from
        /// the others.
        /// </summary>
        [Property(Column = "iReal")]
        public int Real { get; set; }

        [Property(Column = "iBack")]
        public int Back { get; set; }

        [Property(Column = "iCash")]
        public int Cash { get; set; }

        /// <summary>
        /// Uses the same column name, nLogCheck, as CashLog.Check; the bytes are only carried.
        /// </summary>
        [Property(Column = "nLogCheck")]
        public byte[] LogCheck { get; set; }

        [Property(Column = "sRemark", Length = 128)]
        public string Remark { get; set; }

        [Property(Column = "sUserName", Length = 16)]
        public string UserName { get; set; }

        /// <summary>
        /// Inside this class the name Console means this property, not System.Console.
        /// </summary>
        [Property(Column = "sConsole", Length = 32)]
        public string Console { get; set; }
    }
}
