/*
 * A thin layer over one computer repository. It covers computer log statistics, account and
 * computer views, per-account detail lists, data cleaning, cleaning schedules, duty status, dict
 * records and upload records. Each method forwards its arguments unchanged and returns whatever
 * the repository returns, so counts, rules and side effects live in the repository. Its only logic
 * of its own is the four-value InsertUploadYumWeb overload, which assembles an UploadYumWeb before
 * forwarding it. The service also inherits the generic ComputerLog operations.
 */
using System;
using System.Collections.Generic;
using SyraZo.IRepositories;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Common;
namespace SyraZo.Services
{
    public class ComputerService : CommonService<ComputerLog>, IComputerService
    {
        /// <summary>
        /// Typed repository resolved from Global when the service is built. It has no access
        /// modifier, so it is private.
        /// </summary>
        IComputerRepository computerRepository = Global.GetInstance<IComputerRepository>();
        public List<ComputerLogItem> GetComputerLogStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate)
        {
            // Group code, venue code and date range are passed through as given.
            return computerRepository.GetComputerLogStatistics(groupCode, barCode, startDate, endDate);
        }

        /// <summary>
        /// 获取账户信息
        /// </summary>
        public List<ViewAccount> GetAccount()
        {
            return computerRepository.GetAccount();
        }
        /// <summary>
        /// 获取电脑信息- 获取营收数据-计算余额-计算赠送余额
        /// </summary>
        public List<ViewComputer> GetComputer(string startTime, string endTime)
        {
            // The time bounds stay strings. Nothing here parses or validates them, so their format
            // is settled by the repository.
            return computerRepository.GetComputer(startTime, endTime);
        }
        /// <summary>
        /// 获取主账户每一条的赠送分钟详情
        /// </summary>
        public List<AccountPresentView> GetPrents(string SerialID)
        {
            // The serial ID is forwarded as given; the same holds for GetMoney and GetDeposit
            // below.
            return computerRepository.GetPrents(SerialID);
        }
        /// <summary>
        /// 获取主账户每一条的使用分钟金额详情
        /// </summary>
        public List<AccountMoneyView> GetMoney(string SerialID)
        {
            return computerRepository.GetMoney(SerialID);
        }

        /// <summary>
        /// 获取账户充值详情
        /// </summary>
        public List<AccountDepositView> GetDeposit(string SerialID)
        {
            return computerRepository.GetDeposit(SerialID);
        }

        /// <summary>
        /// 操作数据(清理数据)
        /// </summary>
        public List<CleanDataView> GetCleanData()
        {
            return computerRepository.GetCleanData();
        }

        /// <summary>
        /// 进行数据清理操作
        /// </summary>
        public void CleanData(List<OperateDataView> list, string userName)
        {
            // The list and user name are handed over together. The method returns nothing, so the
            // caller gets no count of affected rows.
            computerRepository.CleanData(list, userName);
        }

        /// <summary>
        /// 清理离线户数据
        /// </summary>
        public int DeleteMember(string _sSerialID, string guid)
        {
            // The int result comes from the repository and is returned untouched.
            return computerRepository.DeleteMember(_sSerialID, guid);
        }


        /// <summary>
        /// 清理时间表
        /// </summary>
        public int CountClean()
        {
            // The cleaning schedule calls take no filters here; any date logic sits inside the
            // repository.
            return computerRepository.CountClean();
        }

        /// <summary>
        /// 修改清理时间
        /// </summary>
        public int InsertClean(CleanTime vo)
        {
            return computerRepository.InsertClean(vo);
        }

        /// <summary>
        /// 更新今天已经清理
        /// </summary>
        public int UpdateClean()
        {
            return computerRepository.UpdateClean();
        }

        /// <summary>
        /// 定时清理时间函数
        /// </summary>
        public CleanTime getClean()
        {
            return computerRepository.getClean();
        }

        /// <summary>
        /// 从云网上获取
        /// </summary>
        public void getReport()
        {
            // Takes no arguments and returns nothing, so no outcome is reported back to the
            // caller.
            computerRepository.getReport();
        }

        /// <summary>
        /// 把昨日新增会员改变状态为今日已提交
        /// </summary>
        public void StaticNewMemberYe()
        {
            computerRepository.StaticNewMemberYe();
        }

        /// <summary>
        ///  云网上新增会员是否定时获取
        /// </summary>
        public int CountMemberUpload()
        {
            return computerRepository.CountMemberUpload();
        }

        /// <summary>
        /// 判断昨天是否还没有判断新增会员数量
        /// </summary>
        public int CountYesterdayMemberUpload()
        {
            return computerRepository.CountYesterdayMemberUpload();
        }

        /// <summary>
        /// 从云网上上获取新增会员
        /// </summary>
        public int InsertMemberUpload()
        {
            return computerRepository.InsertMemberUpload();
        }

        /// <summary>
        /// 云网上清理离线数据
        /// </summary>
        public int DeleteOnlineMember(string _sSerialID, string barCode, string linkGuid)
        {
            // The three identifiers are passed in the same order they arrive.
            return computerRepository.DeleteOnlineMember(_sSerialID, barCode, linkGuid);
        }

        /// <summary>
        /// 向服务器发送上下班状态
        /// </summary>
        public int InsertDespoit(int status)
        {
            // The status int is forwarded as is. Choosing between this call and updateDespoit is
            // left to the caller.
            return computerRepository.InsertDespoit(status);
        }

        /// <summary>
        /// 云网上修改值班记录
        /// </summary>
        public int updateDespoit(int status)
        {
            return computerRepository.updateDespoit(status);
        }

        /// <summary>
        /// 向服务器读取判断上下班状态
        /// </summary>
        public int getDespoit()
        {
            return computerRepository.getDespoit();
        }


        /// <summary>
        /// 判断dict是不是存在
        /// </summary>
        public int getDict(int id)
        {
            // The id is forwarded, and the repository's int comes back unchanged.
            return computerRepository.getDict(id);
        }

        /// <summary>
        /// 向云网发送dict数据
        /// </summary>
        public int InsertDict(Dict dict)
        {
            // Choosing between InsertDict and updateDict is left to the caller.
            return computerRepository.InsertDict(dict);
        }

        /// <summary>
        /// 向云网发送dict更新数据
        /// </summary>
        public int updateDict(Dict dict)
        {
            return computerRepository.updateDict(dict);
        }


        /// <summary>
        /// 修改服务器网吧信息bar_info表
        /// </summary>
        public void updateBarInfoForYunMeng(string barCode)
        {
            // The three YunMeng methods return nothing, so callers get no sign of how many rows
            // changed.
            computerRepository.updateBarInfoForYunMeng(barCode);
        }

        /// <summary>
        /// 删除服务器网吧信息bar_info表
        /// </summary>
        public void deleteBarInfoForYunMeng(string barCode)
        {
            computerRepository.deleteBarInfoForYunMeng(barCode);
        }

        /// <summary>
        /// 删除服务器客户端账户信息TMember表
        /// </summary>
        public void deleteMemberForYunMeng(string sSerialID)
        {
            computerRepository.deleteMemberForYunMeng(sSerialID);
        }

        public int InsertUploadYumWeb(UploadYumWeb upload)
        {
            return computerRepository.InsertUploadYumWeb(upload);
        }
        /// <summary>
        /// Builds an UploadYumWeb from the four values and sends it through the same repository
        /// call as the other overload, so both overloads share one insert path.
        /// </summary>
        public int InsertUploadYumWeb(string dataType, int delFlag, string guid, string remark)
        {
            UploadYumWeb upload = new UploadYumWeb();
            upload.DataType = dataType;
            upload.DelFlag = delFlag;
            upload.Guid = guid;
            upload.Remark = remark;
            return computerRepository.InsertUploadYumWeb(upload);
        }
	}


}
