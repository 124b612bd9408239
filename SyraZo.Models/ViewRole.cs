namespace SyraZo.Models
{
    /// <summary>
    /// Role with menu rights; the menu rights are held together in one string in Menu.
    /// </summary>
    public class ViewRole
    {
        /// <summary>
        /// 分配ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 分配名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 组编号
        /// </summary>
        public string GroupCode { get; set; }
        /// <summary>
        /// 权限菜单
        /// </summary>
        public string Menu { get; set; }

    }
}
