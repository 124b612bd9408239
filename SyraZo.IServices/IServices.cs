/*
 * Declares the service contracts, one per repository contract with matching signatures, plus a few
 * extras: optional parameters for common short forms, tree views of venues and a second way to
 * queue a cloud upload. Global.CreateContainer maps interfaces of this namespace the same way as
 * the repository ones, the open generic one to an open generic class.
 */
using System;
using System.Collections.Generic;
using SyraZo.Common;
using SyraZo.Entities;

namespace SyraZo.IServices
{
    /// <summary>
    /// The optional parameters give the short forms the controllers call: Find(), FindOne(conditions).
    /// </summary>
    public interface ICommonService<T> where T : class, new()
    {
        void InsertEntity(T entity);
        void UpdateEntity(T entity);
        void DeleteEntity(List<Parameter> conditions);
        void DeleteEntity(T entity);
        /// <summary>
        /// Defaults here apply only to calls made through the interface type, because C# takes them
        /// from the static type at the call site. So FindOne(conditions) passes orders as null.
        /// </summary>
        T FindOne(List<Parameter> conditions, List<SortOrder> orders = null);
        /// <summary>
        /// Find() passes null for both lists, and what null means is up to the implementation.
        /// </summary>
        List<T> Find(List<Parameter> conditions = null, List<SortOrder> orders = null);
        /// <summary>
        /// This method has no defaults: paging callers must pass both lists, even if null.
        /// </summary>
        Pagination<T> FindPagination(int pageIndex, int pageSize, List<Parameter> conditions, List<SortOrder> orders);
    }

    public interface IAccountCenterReportService : ICommonService<AccountCenterReport>
    {
    }

    public interface IClearData_LOGService : ICommonService<TClearData_LOG>
    {
    }

    public interface IBarGroupService : ICommonService<BarGroup>
    {
        List<BarGroup> GetExtraGroups();
    }

    public interface IBarInfoService : ICommonService<BarInfo>
    {
        /// <summary>
        /// An extra beyond the repository contract: venues arranged as trees and returned as a list
        /// of roots.
        /// </summary>
        List<TreeNode<BarInfo>> GetUsingGroup();
        /// <summary>
        /// The same kind of trees, keyed by string for lookup instead of walking a list.
        /// </summary>
        Dictionary<string, TreeNode<BarInfo>> GetUsingArea();
    }

    public interface IRoleService : ICommonService<Role>
    {
        List<Menu> GetMenus(int roleID);
    }

    public interface IUserService : ICommonService<User>
    {
        List<Menu> GetMenus(int uid);
        User Login(string username, string password);
    }

    public interface ICashBookService : ICommonService<CashBook>
    {
        List<CashBookItem> GetCashBookStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate);
        List<CashBookItem> GetCashBookStatisticsByUserName(string barCode, DateTime startDate, DateTime endDate);
        List<CashBookItem> GetCashBookStatisticsByCash(string barCode, DateTime startDate, DateTime endDate);
        List<AccountCenterReportItem> GetAccountCenterStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate, int smin, int emin);
        List<string> UnusualMember(DateTime startDate, DateTime endDate);
        List<CashBookItem> AccountLogName(string sSerialID, DateTime startDate, DateTime endDate);
    }

    /// <summary>
    /// Like IReportRepository, this contract holds reports only and sits outside ICommonService.
    /// </summary>
    public interface IReportService
    {
        List<UseTimeItem> UseTimeStatistics(string groupCode, string barCode, string userCard, DateTime startDate, DateTime endDate);
        List<OnlineItem> OnlineMemberStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate);
        List<FeeItem> FeeRankingStatistics(string groupCode, string barCode, string userCard, DateTime startDate, DateTime endDate);
        List<ChargeItem> RechargeStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate);
        List<ConsumeItem> ConsumeStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate);
    }

    /// <summary>
    /// DeleteMember's guid is optional, as the member page calls it with the serial alone.
    /// </summary>
    public interface IComputerService : ICommonService<ComputerLog>
    {
        List<ComputerLogItem> GetComputerLogStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate);
        List<ViewAccount> GetAccount();
        List<ViewComputer> GetComputer(string startTime, string endTime);
        List<AccountPresentView> GetPrents(string SerialID);
        List<AccountMoneyView> GetMoney(string SerialID);
        List<AccountDepositView> GetDeposit(string SerialID);
        List<CleanDataView> GetCleanData();
        void CleanData(List<OperateDataView> list, string userName);
        /// <summary>
        /// The guid defaults to null here, while the repository contract requires it and
        /// ComputerRepository ignores it.
        /// </summary>
        int DeleteMember(string _sSerialID, string guid = null);
        int CountClean();
        int InsertClean(CleanTime vo);
        int UpdateClean();
        CleanTime getClean();
        /// <summary>
        /// Despite the get prefix it returns nothing; in ComputerRepository it inserts report rows
        /// for older cards not yet reported.
        /// </summary>
        void getReport();
        void StaticNewMemberYe();
        int CountMemberUpload();
        int CountYesterdayMemberUpload();
        int InsertMemberUpload();
        int DeleteOnlineMember(string _sSerialID, string barCode, string linkGuid);
        /// <summary>
        /// In ComputerRepository both methods write the tDict row with id 100. getDict tells
        /// whether that row exists, and so which of the two to call.
        /// </summary>
        int InsertDespoit(int status);
        int updateDespoit(int status);
        int getDespoit();
        int getDict(int id);
        int InsertDict(Dict dict);
        int updateDict(Dict dict);
        void updateBarInfoForYunMeng(string barCode);
        void deleteBarInfoForYunMeng(string barCode);
        void deleteMemberForYunMeng(string sSerialID);
        int InsertUploadYumWeb(UploadYumWeb upload);
        /// <summary>
        /// Builds the queue entry from loose fields. Apart from the time, these are the four values
        /// that the UploadYumWeb overload carries to tUploadYumWeb.
        /// </summary>
        int InsertUploadYumWeb(string dataType, int delFlag, string guid, string remark);
    }
}
