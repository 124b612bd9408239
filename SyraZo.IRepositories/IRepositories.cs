/*
 * Declares the data-access contracts. ICommonRepository<T> gives each entity insert, update and
 * delete, plus queries built from Parameter conditions and SortOrder lists, and the per-entity
 * interfaces add their own SQL reports. Global.CreateContainer registers the interfaces of this
 * namespace, mapping the open generic one to an open generic class and each non-generic one to a
 * non-generic class that implements it. The service contracts mirror these signatures.
 */
using System;
using System.Collections.Generic;
using SyraZo.Common;
using SyraZo.Entities;

namespace SyraZo.IRepositories
{
    /// <summary>
    /// T must be a class with a public parameterless constructor, and each derived interface fixes
    /// it to one entity type.
    /// </summary>
    public interface ICommonRepository<T> where T : class, new()
    {
        void InsertEntity(T entity);
        void UpdateEntity(T entity);
        /// <summary>
        /// There are two ways to delete: by a condition list that may match many rows, or by one
        /// entity.
        /// </summary>
        void DeleteEntity(List<Parameter> conditions);
        void DeleteEntity(T entity);
        T FindOne(List<Parameter> conditions, List<SortOrder> orders);
        List<T> Find(List<Parameter> conditions, List<SortOrder> orders);
        /// <summary>
        /// pageIndex and pageSize pick the page, while the conditions and orders take the same form
        /// as in Find.
        /// </summary>
        Pagination<T> FindPagination(int pageIndex, int pageSize, List<Parameter> conditions, List<SortOrder> orders);
    }

    /// <summary>
    /// Empty interfaces still matter: each one is a distinct non-generic contract that Global can
    /// map to its own class.
    /// </summary>
    public interface IAccountCenterReportRepository : ICommonRepository<AccountCenterReport>
    {
    }

    public interface IBarInfoRepository : ICommonRepository<BarInfo>
    {
    }

    public interface IClearData_LOGRepository : ICommonRepository<TClearData_LOG>
    {
    }

    public interface IBarGroupRepository : ICommonRepository<BarGroup>
    {
        List<BarGroup> GetExtraGroups();
    }

    public interface IRoleRepository : ICommonRepository<Role>
    {
        List<Menu> GetMenus(int roleID);
    }

    public interface IUserRepository : ICommonRepository<User>
    {
        List<Menu> GetMenus(int uid);
        User Login(string username, string password);
    }

    public interface ICashBookRepository : ICommonRepository<CashBook>
    {
        List<CashBookItem> GetCashBookStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate);
        List<CashBookItem> GetCashBookStatisticsByUserName(string barCode, DateTime startDate, DateTime endDate);
        List<CashBookItem> GetCashBookStatisticsByCash(string barCode, DateTime startDate, DateTime endDate);
        List<AccountCenterReportItem> GetAccountCenterStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate, int smin, int emin);
        List<string> UnusualMember(DateTime startDate, DateTime endDate);
        List<CashBookItem> AccountLogName(string sSerialID, DateTime startDate, DateTime endDate);
    }

    /// <summary>
    /// Not derived from ICommonRepository: it holds reports only and has no entity of its own.
    /// </summary>
    public interface IReportRepository
    {
        List<UseTimeItem> UseTimeStatistics(string groupCode, string barCode, string userCard, DateTime startDate, DateTime endDate);
        List<OnlineItem> OnlineMemberStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate);
        List<FeeItem> FeeRankingStatistics(string groupCode, string barCode, string userCard, DateTime startDate, DateTime endDate);
        List<ChargeItem> RechargeStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate);
        List<ConsumeItem> ConsumeStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate);
    }

    /// <summary>
    /// Member accounts, computer logs, clean-up requests, member statistics, the auto-deposit switch and the
    /// cloud upload queue.
    /// </summary>
    public interface IComputerRepository : ICommonRepository<ComputerLog>
    {
        /// <summary>
        /// ComputerRepository returns null here, not an empty list, when nothing matches.
        /// </summary>
        List<ComputerLogItem> GetComputerLogStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate);
        List<ViewAccount> GetAccount();
        List<ViewComputer> GetComputer(string startTime, string endTime);
        List<AccountPresentView> GetPrents(string SerialID);
        List<AccountMoneyView> GetMoney(string SerialID);
        List<AccountDepositView> GetDeposit(string SerialID);
        List<CleanDataView> GetCleanData();
        void CleanData(List<OperateDataView> list, string userName);
        /// <summary>
        /// In ComputerRepository the guid is ignored, and the result is the number of rows deleted
        /// from tAccountCenter alone.
        /// </summary>
        int DeleteMember(string _sSerialID, string guid);
        int CountClean();
        int InsertClean(CleanTime vo);
        int UpdateClean();
        /// <summary>
        /// Null when no request is pending; otherwise the dates of the oldest pending one.
        /// </summary>
        CleanTime getClean();
        void getReport();
        void StaticNewMemberYe();
        int CountMemberUpload();
        int CountYesterdayMemberUpload();
        int InsertMemberUpload();
        int DeleteOnlineMember(string _sSerialID, string barCode, string linkGuid);
        int InsertDespoit(int status);
        int updateDespoit(int status);
        /// <summary>
        /// In ComputerRepository this yields 2 when the switch row was never saved.
        /// </summary>
        int getDespoit();
        /// <summary>
        /// A count of matching tDict rows, usable as an exists check before choosing InsertDict or
        /// updateDict.
        /// </summary>
        int getDict(int id);
        int InsertDict(Dict dict);
        int updateDict(Dict dict);
        void updateBarInfoForYunMeng(string barCode);
        void deleteBarInfoForYunMeng(string barCode);
        void deleteMemberForYunMeng(string sSerialID);
        int InsertUploadYumWeb(UploadYumWeb upload);
    }
}
