/*
 * Quartz job that calls StaticNewMemberYe only when CountMemberUpload is above zero and
 * CountYesterdayMemberUpload is zero. Its first check is the opposite of OldMemberUploadJob's test
 * on the same count, so the two jobs never both do their work on the same count.
 */
using SyraZo.Common;
using SyraZo.IServices;
using Quartz;

namespace SyraZo.Center.Web.App_Start
{
    public class YestodayMemberUploadJob : IJob
    {

        private IComputerService computerService = Global.GetInstance<IComputerService>();

        public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            LogHelper.Default.WriteInfo("开始执行定时任务YestodayMemberUploadJob");
            if (computerService.CountMemberUpload() > 0)
            {
                LogHelper.Default.WriteInfo("开始同步昨天会员数据");
                if (computerService.CountYesterdayMemberUpload() == 0)
                {
                    computerService.StaticNewMemberYe();
                }
                LogHelper.Default.WriteInfo("同步历史昨天数据结束");
            }
            else
            {
                LogHelper.Default.WriteInfo("同步历史昨天数据结束");
            }
        }
    }
}
