/*
 * Reads user records: GetMenus turns a user's Menus text such as "[4,7]" into Menu entities and
 * returns null for an unknown user or an empty value, while Login finds the first user whose Name
 * and MD5Password equal the given strings.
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
    public class UserRepository : CommonRepository<User>, IUserRepository
    {
        public List<Menu> GetMenus(int uid)
        {
            var user = FindOne(new List<Common.Parameter> { new Common.Parameter { Name = "ID", Operator = Common.ConditionType.Equal, Value = uid } }, null);
            if (user != null && !string.IsNullOrEmpty(user.Menus))
            {
                string[] ids = user.Menus.Split(new string[] { "[", ",", "]" }, StringSplitOptions.RemoveEmptyEntries);

                DetachedCriteria criteria = DetachedCriteria.For<Menu>();
                criteria.Add(Restrictions.In("ID", ids));

                return ActiveRecordMediator<Menu>.FindAll(criteria).ToList();
            }
            return null;
        }

        public User Login(string username, string password)
        {
            DetachedCriteria criteria = DetachedCriteria.For<User>();
            criteria.Add(Restrictions.Eq("Name", username));
            // The password is compared exactly as passed, with no hashing here, so callers must
            // supply the value stored in MD5Password.
            criteria.Add(Restrictions.Eq("MD5Password", password));
            return ActiveRecordMediator<User>.FindFirst(criteria);
        }
    }
}
