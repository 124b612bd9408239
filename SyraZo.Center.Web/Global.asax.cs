/*
 * ASP.NET start-up registers Web API routes, MVC filters and MVC routes, loads log4net settings,
 * installs the proxying controller factory and initializes ActiveRecord. It then starts a Quartz
 * scheduler with four cron-driven jobs. The static scheduler field is shared by Application_Start
 * and Application_End, so shutdown reaches the instance created at start. Each cron expression is
 * read from appSettings, so schedules change through configuration rather than code.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Http;
using log4net.Config;
using System.IO;
using Quartz.Impl;
using Castle.ActiveRecord;
using System.Configuration;
using Castle.ActiveRecord.Framework.Config;
using Castle.ActiveRecord.Framework;
using System.Reflection;
using SyraZo.Entities;
using Quartz;
using SyraZo.Center.Web.App_Start;

namespace SyraZo.Center.Web
{
    // 注意: 有关启用 IIS6 或 IIS7 经典模式的说明，
    // 请访问 http://go.microsoft.com/?LinkId=9394801

    public class MvcApplication : System.Web.HttpApplication
    {
        private static IScheduler scheduler;

        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();

            // Web API routes are added before the MVC routes, so URLs under api/ are matched by
            // the Web API route first.
            WebApiConfig.Register(GlobalConfiguration.Configuration);
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            //取log4net.config文件的配置
            log4net.Config.XmlConfigurator.Configure(new FileInfo(Server.MapPath("~/log4net.config")));

            // From here on, every MVC controller is created by UnityControllerFactory, which wraps
            // it through Global.GetDynamicProxy.
            ControllerBuilder.Current.SetControllerFactory(new UnityControllerFactory());
            //初始化ActiveRecord
            IConfigurationSource source = ConfigurationManager.GetSection("activerecord") as IConfigurationSource;
            // Maps the ActiveRecord types in the assembly that holds User. This runs before
            // ScheduleJobs, so no job can fire before ActiveRecord is initialized.
            ActiveRecordStarter.Initialize(Assembly.GetAssembly(typeof(User)), source);

            ScheduleJobs();
        }

        /// <summary>
        /// The scheduler stops with the application; Application_Start makes a new one.
        /// </summary>
        protected void Application_End()
        {
            scheduler?.Shutdown().Wait();
        }
        //旧MemberUploadJob和新昨天原MemberUploadJob，会员缓存
        private static void ScheduleJobs()
        {
            //定义任务调度时间
             string dtcCleanData = ConfigurationManager.AppSettings["trigCleanData"];
             string trigOldMember = ConfigurationManager.AppSettings["trigOldMember"];
            string tYesMember = ConfigurationManager.AppSettings["trigYesMember"];
            string dtcCach = ConfigurationManager.AppSettings["trigDtcCache"];

            // 定义一个Scheduler
            scheduler = new StdSchedulerFactory().GetScheduler().Result;
            //定义任务类

            //清洗数据任务
            IJobDetail detailclean = JobBuilder.Create<CleanDataJob>().WithIdentity("清洗数据", "清洗数据")
                .Build();
            //清洗数据定时调用时间
            ICronTrigger cleanMemberTrigger = (ICronTrigger)TriggerBuilder.Create()
                    .WithCronSchedule(dtcCleanData)
                    .Build();

            //统计昨天会员数据任务
            IJobDetail detailyestodaymember = JobBuilder.Create<YestodayMemberUploadJob>().WithIdentity("会员统计", "每日会员统计")
                .Build();
            //统计昨天会员定时调用时间
            ICronTrigger yestodaymemberTrigger = (ICronTrigger)TriggerBuilder.Create()
                    .WithCronSchedule(tYesMember.ToString())
                    .Build();

            //区分历史数据的会员统计
            IJobDetail detailoldmember = JobBuilder.Create<OldMemberUploadJob>().WithIdentity("会员统计", "历史会员统计")
                .Build();
            //会员统计定时调用时间
            ICronTrigger oldmemberTrigger = (ICronTrigger)TriggerBuilder.Create()
                    .WithCronSchedule(trigOldMember.ToString())
                    .Build();

            //会员缓存数据任务
            IJobDetail detaildtccache = JobBuilder.Create<DtcCacheJob>().WithIdentity("会员缓存", "会员缓存")
                .Build();
            //会员缓存定时调用时间
            ICronTrigger cachememberTrigger = (ICronTrigger)TriggerBuilder.Create()
                    .WithCronSchedule(dtcCach.ToString())
                    .Build();

            // The two member jobs share one job name but sit in different groups, and Quartz keys
            // jobs by name plus group, so the four registrations do not collide.
            scheduler.ScheduleJob(detailclean, cleanMemberTrigger);
            scheduler.ScheduleJob(detailyestodaymember, yestodaymemberTrigger);
            scheduler.ScheduleJob(detailoldmember, oldmemberTrigger);
            scheduler.ScheduleJob(detaildtccache, cachememberTrigger);
            // No trigger fires before Start; the cron schedules take effect from here.
            scheduler.Start();

        }
    }
}
