/*
 * Repository for AccountCenterReport entities, adding nothing to the inherited CommonRepository
 * members.
 */
using SyraZo.Entities;
using SyraZo.IRepositories;

namespace SyraZo.Repositories
{
    public class AccountCenterReportRepository: CommonRepository<AccountCenterReport>, IAccountCenterReportRepository
    {
    }
}
