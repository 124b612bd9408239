/*
 * Holds one row of a per-account period report as settable properties with no logic. Most dates
 * are kept as strings, so this class applies no date format or parsing.
 */
using System;
namespace SyraZo.Models
{
    /// <summary>
    /// 用户周期统计
    /// </summary>
    public class AccountReport
    {
        public string StartDate { get; set; }
        public string BarCode { get; set; }
        public string SerialID { get; set; }
        public string IDNumber { get; set; }
        public string TrueName { get; set; }
        /// <summary>
        /// CountType is a byte, so it can only hold values from 0 to 255.
        /// </summary>
        public byte CountType { get; set; }
        public string LevelName { get; set; }
        public string CreateDate { get; set; }
        public string UserName { get; set; }
        public string Console { get; set; }
        public int Money { get; set; }
        public int Present { get; set; }
        public int Deposit { get; set; }
        /// <summary>
        /// CreateTime is the only date typed as DateTime, unlike StartDate and CreateDate.
        /// </summary>
        public DateTime CreateTime { get; set; }
        public string SerialIDDes { get; set; }
        public long AccountID { get; set; }
        public int Second { get; set; }
    }
}
