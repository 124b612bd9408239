/*
 * Repository for TClearData_LOG entities, adding nothing to the inherited CommonRepository
 * members.
 */
using SyraZo.Entities;
using SyraZo.IRepositories;

namespace SyraZo.Repositories
{
    public class ClearData_LOGRepository : CommonRepository<TClearData_LOG>, IClearData_LOGRepository
    {
    }
}
