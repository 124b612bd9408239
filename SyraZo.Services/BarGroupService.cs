/*
 * Adds a GetExtraGroups query, forwarded unchanged to a typed group repository, to the inherited
 * generic group operations.
 */
using System.Collections.Generic;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.IRepositories;
using SyraZo.Common;

namespace SyraZo.Services
{
    public class BarGroupService : CommonService<BarGroup>, IBarGroupService
    {
        private IBarGroupRepository groupRepository = Global.GetInstance<IBarGroupRepository>();

        public List<BarGroup> GetExtraGroups()
        {
            return groupRepository.GetExtraGroups();
        }        
    }
}
