using System;
namespace SyraZo.Models
{
    /// <summary>
    /// Paging and filters of the list pages; DateTime.MinValue leaves that side of the range open.
    /// </summary>
    public class SearchCondition
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string Group { get; set; }
        public string Code { get; set; }
        public string Card { get; set; }
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
