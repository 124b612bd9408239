/*
 * Unpersisted row pairing a bar's group, code and name with one operation's type, cash amount,
 * user and time.
 */
using System;

namespace SyraZo.Entities
{
    public class CashBookItem
    {
        public string GroupCode { get; set; }
        public string BarCode { get; set; }
        public string BarName { get; set; }
        public int OperType { get; set; }
        public int Cash { get; set; }
        public string UserName { get; set; }
        public DateTime TDateTime { get; set; }
    }
}
