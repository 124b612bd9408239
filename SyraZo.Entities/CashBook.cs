/*
 * Castle ActiveRecord entity for table tCashBook with a 64-bit identity key in iCashBookID. Each
 * row holds a bar code, integer book and operation types, an int cash amount, a 32-character LogID
 * the same width as tCashLog's sLogID, two descriptions, a time, a user and a console.
 */
using System;
using Castle.ActiveRecord;

namespace SyraZo.Entities
{
    [ActiveRecord("tCashBook")]
    public class CashBook
    {
        [PrimaryKey(PrimaryKeyType.Identity, Column = "iCashBookID")]
        public long ID { get; set; }

        [Property(Column = "sBarCode", Length = 32)]
        public string BarCode { get; set; }

        [Property(Column = "iBookType")]
        public int BookType { get; set; }

        [Property(Column = "iOperType")]
        public int OperType { get; set; }

        [Property(Column = "iCash")]
        public int Cash { get; set; }

        [Property(Column = "sLogID", Length = 32)]
        public string LogID { get; set; }

        [Property(Column = "sObjDes", Length = 64)]
        public string ObjDes { get; set; }

        [Property(Column = "sOperDes", Length = 64)]
        public string OperDes { get; set; }

        [Property(Column = "tDateTime")]
        public DateTime DateTime { get; set; }

        [Property(Column = "sUserName", Length = 16)]
        public string UserName { get; set; }

        /// <summary>
        /// Inside this class the name Console means this property, not System.Console.
        /// </summary>
        [Property(Column = "sConsole", Length = 32)]
        public string Console { get; set; }
    }
}
