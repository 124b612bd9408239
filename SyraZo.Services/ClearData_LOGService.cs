/*
 * Offers only the inherited generic operations for clear-data log entries.
 */
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.IRepositories;

namespace SyraZo.Services
{
    public class ClearData_LOGService: CommonService<TClearData_LOG>, IClearData_LOGService
    {
    }
}
