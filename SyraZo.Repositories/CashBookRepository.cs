/*
 * Builds raw SQL report queries over the cash-book, account, computer-log and venue tables, and
 * runs them through an NHibernate session obtained from ActiveRecord. Each method follows the same
 * path: it appends optional date and venue or group conditions to a StringBuilder and opens a
 * session. It binds the named parameters whose placeholders it inserted, lists the rows and
 * disposes the session. It then maps each row by column position into an item, returning null
 * rather than an empty list when nothing matches. A DateTime equal to default(DateTime) leaves
 * that side of the date range open.
 */
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;
using NHibernate.SqlCommand;
using SyraZo.Common;
using SyraZo.Entities;
using SyraZo.IRepositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SyraZo.Repositories
{
    /// <summary>
    /// Cash-book repository whose report methods each open and dispose their own session, so no
    /// state is shared between calls.
    /// </summary>
    public class CashBookRepository : CommonRepository<CashBook>, ICashBookRepository
    {
        /// <summary>
        /// Totals iCash per group, venue, venue name and operation type, filtered by a single
        /// venue, by a group, or not at all. The "全部" and "未分组" group codes are the pseudo groups
        /// from BarGroupRepository.GetExtraGroups.
        /// </summary>
        public List<CashBookItem> GetCashBookStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select bar.sGroupCode, book.sBarCode, bar.sBarName, book.iOperType, sum(book.iCash) as iCash ");
            // The {0} placeholder sits in the ON clause and is filled with extraCondition only
            // after the whole text is built. A venue or group condition there therefore blanks the
            // venue columns of non-matching rows instead of removing them.
            sb.Append("from tCashBook book left join tBarInfo bar on bar.sBarCode = book.sBarCode {0} ");
            sb.Append("where 1 = 1 ");
            
            //如果酒吧编号不为空，或者为空但是组不为空并且不是全部，因为全部的情况下要查未分组的数据，所以group by,join的时候需要左关联
            if (!string.IsNullOrEmpty(barCode) || (string.IsNullOrEmpty(barCode) && !string.IsNullOrEmpty(groupCode) && groupCode != "全部"))
            {
                // This filter drops the rows the join left without a venue. Without it, a venue or
                // group query would also total the cash of every other venue under a null group.
                sb.Append(" and bar.sBarCode is not null ");
            }

            // Both bounds are widened to whole days, from 00:00:00 of the start day to 23:59:59 of
            // the end day, so equal start and end dates cover that one full day.
            if (startDate != default(DateTime))
            {
                sb.Append(" and tDateTime >= '" + startDate.ToString("yyyy-MM-dd") + " 00:00:00' ");
            }

            if (endDate != default(DateTime))
            {
                sb.Append(" and tDateTime <= '" + endDate.ToString("yyyy-MM-dd") + " 23:59:59'");
            }

            sb.Append("group by bar.sGroupCode, book.sBarCode, bar.sBarName, book.iOperType");

            string extraCondition = "";
            string groupParameter = null;

            // The venue code takes priority over the group code. No group or "全部" adds nothing,
            // and "未分组" matches a null or empty group with literal text. Any other group is bound
            // as :groupCode. For example, an empty barCode with group "A" joins only venues of
            // group A, and the earlier not-null filter then removes every other row.
            if (!string.IsNullOrEmpty(barCode))
            {
                extraCondition = " and bar.sBarCode = :barCode ";
            }
            else
            {
                if (string.IsNullOrEmpty(groupCode) || groupCode == "全部")
                {
                    extraCondition = "";
                }
                else if (groupCode == "未分组")
                {
                    extraCondition = " and (bar.sGroupCode is null or bar.sGroupCode = '') ";
                }
                else
                {
                    extraCondition = " and bar.sGroupCode = :groupCode ";
                    groupParameter = groupCode;
                }
            }

            // The text holds no braces other than {0}, which string.Format needs in order to
            // succeed.
            string sql = string.Format(sb.ToString(), extraCondition);

            ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
            NHibernate.ISession session = holder.CreateSession(typeof(CashBook));

            NHibernate.ISQLQuery query = session.CreateSQLQuery(sql);
            // These bindings must mirror the placeholders chosen above: barCode is bound exactly
            // when :barCode was inserted, and groupParameter is set only on the :groupCode branch.
            if (!string.IsNullOrEmpty(barCode))
            {
                query.SetString("barCode", barCode);
            }
            else if (groupParameter != null)
            {
                query.SetString("groupCode", groupParameter);
            }
            // NHibernate takes the timeout in seconds, so the query may run for up to an hour.
            query.SetTimeout(3600);
            System.Collections.IList result;
            // The rows are fully read by List before the using block disposes the session.
            using (session)
            {
                result = query.List();
            }
            // An empty result returns null, so callers have to test for null before iterating.
            if (result != null && result.Count > 0)
            {
                List<CashBookItem> data = new List<CashBookItem>();
                foreach (object obj in result)
                {
                    object[] row = (object[])obj;
                    CashBookItem item = new CashBookItem();
                    item.GroupCode = (string)row[0];
                    item.BarCode = (string)row[1];
                    item.BarName = (string)row[2];
                    // iOperType arrives as a boxed byte, so it is unboxed as byte and then
                    // widened; unboxing straight to int would throw InvalidCastException.
                    item.OperType = (int)(byte)row[3];
                    item.Cash = (int)row[4];
                    data.Add(item);
                }
                return data;
            }

            return null;
        }

        /// <summary>
        /// Lists the venues in tBarInfo of the venue or group, as in GetCashBookStatistics, with
        /// their report count and money totals. smin and emin bound iSecond inclusively, and 0
        /// leaves that side open. Unlike the cash-book methods, the dates keep their time of day
        /// rather than being widened to whole days.
        /// </summary>
        public List<AccountCenterReportItem> GetAccountCenterStatistics(string groupCode, string barCode,
               DateTime startDate, DateTime endDate, int smin, int emin)
        {
            StringBuilder sb = new StringBuilder();

            // isnull turns the totals of venues with no matching reports into 0, so those venues
            // still appear, with zero counts and amounts.
            sb.Append("select  tb.sBarCode,tb.sBarName,isnull(countNum,0) as countNum, isnull(iMoney,0) as iMoney,isnull(iPresent,0) as iPresent,isnull(iDeposit,0) as iDeposit  ");
            sb.Append("From [dbo].[tBarInfo] tb left join  ");
            // The date and iSecond filters live inside this per-venue subquery, so they change
            // only the totals and never which venues are listed. countNum counts distinct
            // sSerialID values, not report rows.
            sb.Append("(select sBarCode,count(distinct(sSerialID)) as countNum,sum(iMoney) as iMoney,sum(iPresent) as iPresent ,sum(iDeposit) as iDeposit  from tAccountReport where 1=1 ");

            if (startDate != default(DateTime))
            {
                sb.Append(" and tCreateDate >= '" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "'");
            }

            if (endDate != default(DateTime))
            {
                sb.Append(" and tCreateDate <= '" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "'");
            }

            // For example, smin 5 and emin 0 add only iSecond >= 5, and smin 0 with emin 0 leaves
            // iSecond unfiltered.
            if (smin != 0)
            {
                sb.Append(" and  iSecond >=" + smin);
            }

            if (emin != 0)
            {
                sb.Append(" and  iSecond <=" + emin);
            }

            sb.Append(" group by sBarCode ) as mm  on tb.sBarcode=mm.sBarCode where 1=1");

            // Unlike GetCashBookStatistics, the venue or group condition is in the outer WHERE on
            // tBarInfo, so it directly limits which venues are returned.
            if (!string.IsNullOrEmpty(barCode))
            {
                sb.Append(" and tb.sBarCode = :barCode ");
            }
            else if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部")
            {
                sb.Append(groupCode == "未分组" ? " and (tb.sGroupCode is null or tb.sGroupCode = '') " : " and tb.sGroupCode = :groupCode ");
            }

            string sql = string.Format(sb.ToString());

            ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
            NHibernate.ISession session = holder.CreateSession(typeof(CashBook));

            NHibernate.ISQLQuery query = session.CreateSQLQuery(sql);
            if (!string.IsNullOrEmpty(barCode))
            {
                query.SetString("barCode", barCode);
            }
            else if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部" && groupCode != "未分组")
            {
                query.SetString("groupCode", groupCode);
            }
            System.Collections.IList result;
            using (session)
            {
                result = query.List();
            }
            if (result != null && result.Count > 0)
            {
                List<AccountCenterReportItem> data = new List<AccountCenterReportItem>();
                foreach (object obj in result)
                {
                    object[] row = (object[])obj;
                    AccountCenterReportItem item = new AccountCenterReportItem();
                    item.BarCode = (string)row[0];
                    item.BarName = (string)row[1];
                    // The casts to int rely on the isnull wrappers, which keep these columns from
                    // coming back null.
                    item.CountNum = (int)row[2];
                    item.Money = (int)row[3];
                    item.Present =  (int)row[4];
                    item.Deposit=   (int)row[5];
                    data.Add(item);
                }
                return data;
            }

            return null;
        }

        /// <summary>
        /// Counts tAccountCenter rows per venue, venue name and user name, optionally for one
        /// venue, using whole-day date bounds. The count is returned in the Cash field of each
        /// item.
        /// </summary>
        public List<CashBookItem> GetCashBookStatisticsByUserName(string barCode, DateTime startDate, DateTime endDate)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("select  book.sBarCode, bar.sBarName, count(book.iAccountID) as iAccountID, book.sUserName ");
            sb.Append("from tAccountCenter book left join tBarInfo bar on bar.sBarCode = book.sBarCode  ");
            // Rows whose sUserName is null or empty are excluded by comparing isnull(sUserName,
            // '') with the empty string.
            sb.Append("where 1 = 1 and isnull(book.sUserName,'')<>'' ");

            if (startDate != default(DateTime))
            {
                sb.Append(" and tCreateDate >= '" + startDate.ToString("yyyy-MM-dd") + " 00:00:00' ");
            }

            if (endDate != default(DateTime))
            {
                sb.Append(" and tCreateDate <= '" + endDate.ToString("yyyy-MM-dd") + " 23:59:59'");
            }

            string extraCondition = "";

            // This condition is in the WHERE clause on the joined venue table, so with a venue
            // code the rows without a tBarInfo match are dropped. Without a venue code they are
            // kept, with a null BarName.
            if (!string.IsNullOrEmpty(barCode))
            {
                sb.Append(" and bar.sBarCode = :barCode ");
            }
            sb.Append("group by  book.sBarCode, bar.sBarName,book.sUserName");

            string sql = string.Format(sb.ToString(), extraCondition);

            ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
            NHibernate.ISession session = holder.CreateSession(typeof(CashBook));

            NHibernate.ISQLQuery query = session.CreateSQLQuery(sql);
            if (!string.IsNullOrEmpty(barCode))
            {
                query.SetString("barCode", barCode);
            }
            System.Collections.IList result;
            using (session)
            {
                result = query.List();
            }
            if (result != null && result.Count > 0)
            {
                List<CashBookItem> data = new List<CashBookItem>();
                foreach (object obj in result)
                {
                    object[] row = (object[])obj;
                    CashBookItem item = new CashBookItem();
                    item.BarCode = (string)row[0];
                    item.BarName = (string)row[1];
                    // The third column is the row count, stored in Cash rather than an amount.
                    item.Cash = (int)row[2];
                    item.UserName = (string)row[3];
                    data.Add(item);
                }
                return data;
            }

            return null;

        }

        /// <summary>
        /// Returns each sSerialID whose tAccountLog entry at one venue is at or before a
        /// tComputerLog start for the same serial at a different venue. Both entries must fall
        /// within the same whole-day window.
        /// </summary>
        public List<String> UnusualMember(DateTime startDate, DateTime endDate)
        {
            StringBuilder sb = new StringBuilder();
         
            sb.Append("select  A.sSerialID from .tAccountLog A,tComputerLog B ");
            sb.Append(" where A.tDateTime<=B.dtStartTime and A.sSerialID=B.sSerialID and A.sBarCode<>B.sBarCode ");

            if (startDate != default(DateTime))
            {
                sb.Append(" and  A.tDateTime>= '" + startDate.ToString("yyyy-MM-dd") + " 00:00:00' ");
            }

            if (endDate != default(DateTime))
            {
                sb.Append(" and A.tDateTime <= '" + endDate.ToString("yyyy-MM-dd") + " 23:59:59'");
            }

            // The window is applied separately to tComputerLog.dtStartTime, so both matched
            // entries must lie inside it, not only the account log entry.
            if (startDate != default(DateTime))
            {
                sb.Append(" and B.dtStartTime>= '" + startDate.ToString("yyyy-MM-dd") + " 00:00:00' ");
            }

            if (endDate != default(DateTime))
            {
                sb.Append(" and B.dtStartTime <= '" + endDate.ToString("yyyy-MM-dd") + " 23:59:59'");
            }

            // Grouping by serial alone returns each matching serial once, however many pairs match
            // it.
            sb.Append("group by  A.sSerialID");

            string sql = string.Format(sb.ToString());

            ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
            NHibernate.ISession session = holder.CreateSession(typeof(CashBook));

            NHibernate.ISQLQuery query = session.CreateSQLQuery(sql);
            System.Collections.IList result;
            using (session)
            {
                result = query.List();
            }
            if (result != null && result.Count > 0)
            {
                List<string> data = new List<string>();
                foreach (object obj in result)
                {
                    // A single-column SQL query yields scalar values rather than object arrays, so
                    // each row is cast directly to string.
                    data.Add((string)obj);
                }
                return data;
            }

            return null;

        }

        /// <summary>
        /// Sums iCash of cash-book rows with iOperType 0 per venue, venue name and user name,
        /// optionally for one venue, using whole-day date bounds.
        /// </summary>
        public List<CashBookItem> GetCashBookStatisticsByCash(string barCode, DateTime startDate, DateTime endDate)
            {
            StringBuilder sb = new StringBuilder();

            sb.Append("select  book.sBarCode, bar.sBarName, sum(book.iCash) as iCash, book.sUserName ");
            // The {0} placeholder is filled with an empty string, so this is a plain left join,
            // and the venue filter is applied in the WHERE clause instead.
            sb.Append("from tCashBook book left join tBarInfo bar on bar.sBarCode = book.sBarCode {0} ");
            sb.Append("where 1 = 1  and book.iOperType=0 ");

            if (startDate != default(DateTime))
            {
                sb.Append(" and tDateTime >= '" + startDate.ToString("yyyy-MM-dd") + " 00:00:00' ");
            }

            if (endDate != default(DateTime))
            {
                sb.Append(" and tDateTime <= '" + endDate.ToString("yyyy-MM-dd") + " 23:59:59'");
            }

            string extraCondition = "";

            // As in GetCashBookStatisticsByUserName, the venue filter is in WHERE, so with a venue
            // code the rows without a matching tBarInfo entry are excluded.
            if (!string.IsNullOrEmpty(barCode))
            {
                sb.Append(" and bar.sBarCode = :barCode ");
            }
            sb.Append("group by  book.sBarCode, bar.sBarName,book.sUserName");

            string sql = string.Format(sb.ToString(), extraCondition);

            ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
            NHibernate.ISession session = holder.CreateSession(typeof(CashBook));

            NHibernate.ISQLQuery query = session.CreateSQLQuery(sql);
            if (!string.IsNullOrEmpty(barCode))
            {
                query.SetString("barCode", barCode);
            }
            System.Collections.IList result;
            using (session)
            {
                result = query.List();
            }
            if (result != null && result.Count > 0)
            {
                List<CashBookItem> data = new List<CashBookItem>();
                foreach (object obj in result)
                {
                    object[] row = (object[])obj;
                    CashBookItem item = new CashBookItem();
                    item.BarCode = (string)row[0];
                    item.BarName = (string)row[1];
                    item.Cash = (int)row[2];
                    item.UserName = (string)row[3];
                    data.Add(item);
                }
                return data;
            }

            return null;

        }

        /// <summary>
        /// Lists individual cash-book rows with iOperType 1 and a positive iCash, optionally only
        /// those whose sObjDes equals the given serial, with their amount, user and time. There is
        /// no aggregation.
        /// </summary>
        public List<CashBookItem> AccountLogName(string sSerialID, DateTime startDate, DateTime endDate)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("select  book.sBarCode, bar.sBarName, book.iCash as iCash, book.sUserName,book.tDateTime ");
            sb.Append("from tCashBook book left join tBarInfo bar on bar.sBarCode = book.sBarCode ");
            // There is no ORDER BY, so rows come back in whatever order the database returns them.
            sb.Append("where 1 = 1  and book.iOperType=1 and book.iCash>0 ");

            if (startDate != default(DateTime))
            {
                sb.Append(" and tDateTime >= '" + startDate.ToString("yyyy-MM-dd") + " 00:00:00' ");
            }

            if (endDate != default(DateTime))
            {
                sb.Append(" and tDateTime <= '" + endDate.ToString("yyyy-MM-dd") + " 23:59:59'");
            }

            // Without a serial, every qualifying row from every venue in the date window is
            // returned.
            if (!string.IsNullOrEmpty(sSerialID))
            {
                sb.Append(" and book.sObjDes = :serialId");
            }
            string sql = sb.ToString();

            ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
            NHibernate.ISession session = holder.CreateSession(typeof(CashBook));

            NHibernate.ISQLQuery query = session.CreateSQLQuery(sql);
            if (!string.IsNullOrEmpty(sSerialID))
            {
                query.SetString("serialId", sSerialID);
            }
            System.Collections.IList result;
            using (session)
            {
                result = query.List();
            }
            if (result != null && result.Count > 0)
            {
                List<CashBookItem> data = new List<CashBookItem>();
                foreach (object obj in result)
                {
                    object[] row = (object[])obj;
                    CashBookItem item = new CashBookItem();
                    item.BarCode = (string)row[0];
                    item.BarName = (string)row[1];
                    item.Cash = (int)row[2];
                    item.UserName = (string)row[3];
                    // tDateTime is read as a DateTime, which is the fifth selected column.
                    item.TDateTime = (DateTime)row[4];
                    data.Add(item);
                }
                return data;
            }

            return null;

        }
    }
}
