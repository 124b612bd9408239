namespace SyraZo.Models
{
    /// <summary>
    /// Short member view with camel-case names, unlike the Pascal-case names on AccountReport.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 卡号
        /// </summary>
        public string barCode { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string idNumber { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string trueName { get; set; }

        /// <summary>
        /// 卡级别
        /// </summary>
        public string levelName { get; set; }

        /// <summary>
        /// 建档日期
        /// </summary>
        public string createDate { get; set; }


    }
}
