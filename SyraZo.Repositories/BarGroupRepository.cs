/*
 * Repository for BarGroup entities that also builds a group list framed by two pseudo groups.
 * CashBookRepository recognises the pseudo group codes by their text.
 */
using SyraZo.Common;
using SyraZo.Entities;
using SyraZo.IRepositories;
using System.Collections.Generic;

namespace SyraZo.Repositories
{
    public class BarGroupRepository: CommonRepository<BarGroup>, IBarGroupRepository
    {
        /// <summary>
        /// The result is "全部" with ID -1 first, then the results of Find(null, null), then "未分组"
        /// with ID 0 last.
        /// </summary>
        public List<BarGroup> GetExtraGroups()
        {
            List<BarGroup> groups = new List<BarGroup>();
            groups.Add(new BarGroup()
            {
                ID = -1,
                Code = "全部"
            });
            groups.AddRange(Find(null, null));
            groups.Add(new BarGroup()
            {
                ID = 0,
                Code = "未分组"
            });
            return groups;
        }
    }
}
