/*
 * Quartz job that rebuilds the member cache. It loads every account from the computer service,
 * replaces each sSerialID with its Aes.Decrypt result with all NUL characters removed, and stores
 * the list in the ASP.NET cache under one key.
 */
using System;
using System.Collections.Generic;
using Quartz;
using SyraZo.Common;
using SyraZo.IServices;
using SyraZo.Entities;
using System.Web;

namespace SyraZo.Center.Web.App_Start
{
    public class DtcCacheJob : IJob
    {

        private IComputerService computerService = Global.GetInstance<IComputerService>();

        public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            LogHelper.Default.WriteInfo("开始缓存会员数据");
            List<ViewAccount> listview = new List<ViewAccount>();
            computerService.GetAccount().ForEach((o) =>
            {
                o.sSerialID = Aes.Decrypt(o.sSerialID).Replace("\0", "");
                listview.Add(o);
            });
            // Insert overwrites any earlier entry under this key, so each run replaces the whole
            // cached list.
            HttpRuntime.Cache.Insert("accountCachesyrazo", listview);
            LogHelper.Default.WriteInfo("缓存会员数据结束");
        }

       
    }
}
