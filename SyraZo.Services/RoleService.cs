/*
 * Adds a menu lookup by role ID to the inherited generic role operations, forwarding it unchanged
 * to a typed role repository.
 */
using System.Collections.Generic;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.IRepositories;
using SyraZo.Common;

namespace SyraZo.Services
{
    public class RoleService : CommonService<Role>, IRoleService
    {
        private IRoleRepository roleRepository = Global.GetInstance<IRoleRepository>();

        public List<Menu> GetMenus(int roleID)
        {
            return roleRepository.GetMenus(roleID);
        }
    }


}
