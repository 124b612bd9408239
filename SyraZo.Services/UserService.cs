/*
 * Adds a menu lookup by user ID and a login call to the inherited generic user operations, each
 * forwarded to a typed user repository.
 */
using System.Collections.Generic;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.IRepositories;
using SyraZo.Common;

namespace SyraZo.Services
{
    public class UserService : CommonService<User>, IUserService
    {
        protected IUserRepository userRepository = Global.GetInstance<IUserRepository>();

        public List<Menu> GetMenus(int uid)
        {
            return userRepository.GetMenus(uid);
        }

        public User Login(string username, string password)
        {
            // The credentials are passed through unchanged, so matching and the result on failure
            // are decided by the repository.
            return userRepository.Login(username, password);
        }
        
    }

}
