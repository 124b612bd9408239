/*
 * Quartz job that asks the computer service for per-table cutoff values and has the same service
 * clean the matching tables. Each of the five fields of the returned CleanTime maps to one fixed
 * table name. A field that is empty or equals the fixed sentinel string is skipped. The remaining
 * fields become OperateDataView entries, sent in a single CleanData call with the operator name
 * "sys".
 */
using System.Collections.Generic;
using SyraZo.Common;
using Quartz;
using SyraZo.IServices;
using SyraZo.Entities;

namespace SyraZo.Center.Web.App_Start
{
    public class CleanDataJob : IJob
    {
         
        /// <summary>
        /// Resolved from Global when the job instance is built; Quartz's default job factory
        /// creates a new instance for each run, so each execution does its own lookup.
        /// </summary>
        private IComputerService computerService = Global.GetInstance<IComputerService>();

        public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            LogHelper.Default.WriteInfo("开始执行定时任务CleanDataJob");
            CleanTime clean = computerService.getClean();
            List<OperateDataView> list = new List<OperateDataView>();
            // When getClean returns null, nothing is cleaned and CleanData is not called.
            if (clean != null)
            {
                // One variable is reused across the branches, but each branch assigns a new object
                // before adding it, so no two list entries are the same instance.
                OperateDataView operateData;
                if (clean.DtMoneyTime != "" && clean.DtMoneyTime!="1900-01-01")
                {
                    operateData = new OperateDataView();
                    operateData.TableName = "tCashBook";
                    operateData.CreateTime = clean.DtMoneyTime;
                    list.Add(operateData);
                }
                if (clean.DtAccounttime != "" && clean.DtAccounttime!="1900-01-01")
                {
                    operateData = new OperateDataView();
                    operateData.TableName = "tAccountLog";
                    operateData.CreateTime = clean.DtAccounttime;
                    list.Add(operateData);
                }
                if (clean.DtHandTime != "" && clean.DtHandTime != "1900-01-01")
                {
                    operateData = new OperateDataView();
                    operateData.TableName = "tHandOver";
                    operateData.CreateTime = clean.DtHandTime;
                    list.Add(operateData);
                }
                if (clean.DtLoginTime != "" && clean.DtLoginTime != "1900-01-01")
                {
                    operateData = new OperateDataView();
                    operateData.TableName = "tComputerLog";
                    operateData.CreateTime = clean.DtLoginTime;
                    list.Add(operateData);
                }
                if (clean.DtMemberTime != "" && clean.DtMemberTime != "1900-01-01")
                {
                    operateData = new OperateDataView();
                    operateData.TableName = "tAccountCenter";
                    operateData.CreateTime = clean.DtMemberTime;
                    list.Add(operateData);
                }
                // Called even if every field was skipped, so CleanData can receive an empty list.
                computerService.CleanData(list, "sys");
            }
               
        }

        
    }
}
