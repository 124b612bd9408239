/*
 * Plain summary row with no mapping, holding one barcode's name, a count and its money, present
 * and deposit totals.
 */
namespace SyraZo.Entities
{
    using System;
    /// <summary>
    /// 用与查询报表用
    /// </summary>
    public class AccountCenterReportItem
    {
        public String BarCode { get; set; }
        public String BarName { get; set; }
        public int CountNum { get; set; }
        public int Money { get; set; }
        public int Present { get; set; }
        public int Deposit { get; set; }
    }
}
