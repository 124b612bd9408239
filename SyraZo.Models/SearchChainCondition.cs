using System;
namespace SyraZo.Models
{
    /// <summary>
    /// Filter for chain-wide member lookup; each B/E pair bounds a range, and a null bound leaves
    /// that side open.
    /// </summary>
    public class SearchChainCondition
    {
        /// <summary>
        /// Nothing here checks PageIndex or PageSize, so zero or negative values pass through
        /// unchanged.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// 卡类型
        /// </summary>
        public string Group { get; set; }
        /// <summary>
        /// 自编号
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 使用卡号
        /// </summary>
        public string UseBarCode { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 证件号码
        /// </summary>
        public string Card { get; set; }
        
        /// <summary>
        /// 创建日期起始
        /// </summary>
        public Nullable<DateTime> CreateDateB { get; set; }
        /// <summary>
        /// 创建日期结束
        /// </summary>
        public Nullable<DateTime> CreateDateE { get; set; }
        /// <summary>
        /// 排序类型
        /// </summary>
        public string SortName { get; set; }
        /// <summary>
        /// UsebySQL Order by
        /// </summary>
        public string SortType { get; set; }

        /// <summary>
        /// 积分起始量
        /// </summary>
        public Nullable<decimal> ScoreB { get; set; }

        /// <summary>
        /// 积分结束量
        /// </summary>
        public Nullable<decimal> ScoreE { get; set; }


        /// <summary>
        /// 储值起始量
        /// </summary>
        public Nullable<decimal> TotalCashB { get; set; }

        /// <summary>
        /// 储值结束量
        /// </summary>
        public Nullable<decimal> TotalCashE { get; set; }


        /// <summary>
        /// BarCode sits beside UseBarCode and GroupCode beside Group; each pair is a separate
        /// filter field.
        /// </summary>
        public string BarCode { get; set; }

        /// <summary>
        /// 卡类型编号
        /// </summary>
        public string GroupCode { get; set; }

        /// <summary>
        /// SerialID is declared as String, the same type as the other string fields.
        /// </summary>
        public String SerialID { get; set; }

        /// <summary>
        /// 可用创建日期起始
        /// </summary>
        public Nullable<DateTime> StartTimeB { get; set; }
        /// <summary>
        /// 可用创建日期结束
        /// </summary>
        public Nullable<DateTime> StartTimeE { get; set; }
    }
}
