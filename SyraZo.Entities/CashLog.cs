/*
 * Castle ActiveRecord entity for table tCashLog with a 64-bit identity in iLogID and a separate
 * 32-character text ID in sLogID, exposed as sID. Each row stores a time, book and operation
 * types, a cash amount, a remark, a user and a console.
 */
using System;
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tCashLog")]
    public class CashLog
    {
        [PrimaryKey(PrimaryKeyType.Identity, Column = "iLogID")]
        public long ID { get; set; }

        [Property(Column = "sLogID", Length = 32)]
        public string sID { get; set; }

        [Property(Column = "tDateTime")]
        public DateTime DateTime { get; set; }

        [Property(Column = "iBookType")]
        public int BookType { get; set; }

        [Property(Column = "iOperType")]
        public int OperType { get; set; }

        [Property(Column = "iCash")]
        public int Cash { get; set; }

        /// <summary>
        /// Binary column nLogCheck; this class only carries the bytes.
        /// </summary>
        [Property(Column = "nLogCheck")]
        public byte[] Check { get; set; }

        [Property(Column = "sRemark", Length = 128)]
        public string Remark { get; set; }

        [Property(Column = "sUserName", Length = 16)]
        public string UserName { get; set; }

        [Property(Column = "sConsole", Length = 32)]
        public string Console { get; set; }
    }
}
