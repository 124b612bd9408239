/*
 * Forwards usage time, online member, fee ranking, recharge and consume statistics queries to a
 * report repository. Unlike the other services here, it does not derive from CommonService, so it
 * offers no generic record operations.
 */
using System;
using System.Collections.Generic;
using SyraZo.IRepositories;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.Common;

namespace SyraZo.Services
{
    public class ReportService : IReportService
    {
        /// <summary>
        /// Resolved from Global when the service is built and used by every method.
        /// </summary>
        IReportRepository reportRepository = Global.GetInstance<IReportRepository>();

        public List<UseTimeItem> UseTimeStatistics(string groupCode, string barCode, string userCard, DateTime startDate, DateTime endDate)
        {
            // Only this query and FeeRankingStatistics take userCard; the others filter by group,
            // venue and dates alone.
            return reportRepository.UseTimeStatistics(groupCode, barCode, userCard, startDate, endDate);
        }

        public List<OnlineItem> OnlineMemberStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate)
        {
            return reportRepository.OnlineMemberStatistics(groupCode, barCode, startDate, endDate);
        }

        public List<FeeItem> FeeRankingStatistics(string groupCode, string barCode, string userCard, DateTime startDate, DateTime endDate)
        {
            return reportRepository.FeeRankingStatistics(groupCode, barCode, userCard, startDate, endDate);
        }

        public List<ChargeItem> RechargeStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate)
        {
            return reportRepository.RechargeStatistics(groupCode, barCode, startDate, endDate);
        }

        public List<ConsumeItem> ConsumeStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate)
        {
            return reportRepository.ConsumeStatistics(groupCode, barCode, startDate, endDate);
        }
	}


}
