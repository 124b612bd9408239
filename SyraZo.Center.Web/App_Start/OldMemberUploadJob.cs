/*
 * Quartz job that calls InsertMemberUpload only when CountMemberUpload reports zero; for any other
 * count it only logs. Once that count is non-zero, later runs make no further inserts.
 */
using SyraZo.Common;
using SyraZo.IServices;
using Quartz;

namespace SyraZo.Center.Web.App_Start
{
    public class OldMemberUploadJob : IJob
    {
        private IComputerService computerService = Global.GetInstance<IComputerService>();

        public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            LogHelper.Default.WriteInfo("开始执行定时任务OldMemberUploadJob");
            if (computerService.CountMemberUpload() == 0)
            {
                LogHelper.Default.WriteInfo("开始同步历史会员数据");
                LogHelper.Default.WriteInfo("同步历史会员数据结束");
                computerService.InsertMemberUpload();
            }
            else
            {
                LogHelper.Default.WriteInfo("同步历史会员数据已经完成");
            }
        }
    }
}
