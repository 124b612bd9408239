/*
 * Loads a role's menus: the role is looked up by ID, its sRights text such as "[1,2,3]" is split
 * into IDs, and the matching Menu records are fetched; a missing role or empty rights yields null.
 */
using Castle.ActiveRecord;
using NHibernate.Criterion;
using SyraZo.Entities;
using SyraZo.IRepositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyraZo.Repositories
{
    public class RoleRepository : CommonRepository<Role>, IRoleRepository
    {
        public List<Menu> GetMenus(int roleID)
        {
            var role = FindOne(new List<Common.Parameter> { new Common.Parameter { Name = "ID", Operator = Common.ConditionType.Equal, Value = roleID } }, null);
            if (role != null && !string.IsNullOrEmpty(role.sRights))
            {
                string[] ids = role.sRights.Split(new string[] { "[", ",", "]" }, StringSplitOptions.RemoveEmptyEntries);

                DetachedCriteria criteria = DetachedCriteria.For<Menu>();
                criteria.Add(Restrictions.In("ID", ids));

                return ActiveRecordMediator<Menu>.FindAll(criteria).ToList();
            }
            return null;
        }
    }
}
