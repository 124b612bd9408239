/*
 * Offers only the inherited generic operations for account center report records, adding nothing
 * of its own.
 */
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.IRepositories;
using SyraZo.Common;

namespace SyraZo.Services
{
    public class AccountCenterReportService : CommonService<AccountCenterReport>,
                                              IAccountCenterReportService
    {
    }
}
