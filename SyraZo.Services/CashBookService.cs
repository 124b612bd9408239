/*
 * Passes cash book and account center statistics requests straight to a dedicated cash book
 * repository, on top of the generic record operations it inherits. No method filters, checks or
 * reshapes its arguments or results. Date ranges and codes therefore reach the repository exactly
 * as the caller supplied them.
 */
using System;
using System.Collections.Generic;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.IRepositories;
using SyraZo.Common;

namespace SyraZo.Services
{
    public class CashBookService : CommonService<CashBook>, ICashBookService
    {
        /// <summary>
        /// Typed repository resolved from Global, separate from the inherited generic repository
        /// field.
        /// </summary>
        protected ICashBookRepository cashbookRepository = Global.GetInstance<ICashBookRepository>();

        public List<CashBookItem> GetCashBookStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate)
        {
            return cashbookRepository.GetCashBookStatistics(groupCode, barCode, startDate, endDate);
        }
        public List<CashBookItem> GetCashBookStatisticsByUserName(string barCode, DateTime startDate, DateTime endDate)
        {
            return cashbookRepository.GetCashBookStatisticsByUserName( barCode, startDate, endDate);
        }
        public List<CashBookItem> GetCashBookStatisticsByCash(  string barCode, DateTime startDate, DateTime endDate)
        {
            return cashbookRepository.GetCashBookStatisticsByCash( barCode, startDate, endDate);
        }

        public List<AccountCenterReportItem> GetAccountCenterStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate, int smin, int emin)
        {
            // smin and emin are forwarded as given along with the other filters; this layer gives
            // them no meaning.
            return cashbookRepository.GetAccountCenterStatistics(groupCode, barCode, startDate, endDate, smin, emin);
        }

        public List<string> UnusualMember(DateTime startDate, DateTime endDate)
        {
            return cashbookRepository.UnusualMember(startDate, endDate);
        }

        public List<CashBookItem> AccountLogName(string sSerialID, DateTime startDate, DateTime endDate)
        {
            // The serial ID and the dates are passed through unchanged.
            return cashbookRepository.AccountLogName(sSerialID, startDate, endDate);
        }
    }


}
