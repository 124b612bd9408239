/*
 * Builds and runs raw SQL reports over computer-usage, online-count and cash-book tables through
 * an NHibernate session obtained from Castle ActiveRecord, and maps each result row by position
 * into a small item object. Every method follows the same sequence: it appends a base select with
 * a where 1 = 1 anchor, adds optional date, bar and group filters, opens a session, binds only the
 * named parameters whose placeholders were appended, runs the query inside a using block, then
 * copies the rows into a list. An empty result comes back as null rather than an empty list. A
 * barCode takes precedence over groupCode, and two special groupCode literals change the filter
 * instead of being matched as values.
 */
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;
using NHibernate;
using SyraZo.Entities;
using SyraZo.IRepositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace SyraZo.Repositories
{
    /// <summary>
    /// Holds no state; each call opens and disposes its own session, so the methods can be called
    /// in any order.
    /// </summary>
    public class ReportRepository : IReportRepository
    {
        /// <summary>
        /// Totals UseTime per combination of group, bar, bar name, name and SerialID, largest total
        /// first; the same card therefore appears once for each bar it was used at.
        /// </summary>
        public List<UseTimeItem> UseTimeStatistics(string groupCode, string barCode, string userCard, DateTime startDate, DateTime endDate)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select GroupCode, BarCode, BarName, TrueName, SerialID, sum(UseTime) as iUseTime ");
            strSql.Append("from ComputerStatisticsHistory ");
            // where 1 = 1 lets every later filter start with and, whichever of them are added.
            strSql.Append("where 1 = 1 ");

            if (!string.IsNullOrEmpty(userCard))
            {
                // The % wildcards are concatenated in SQL around the bound value, so userCard
                // needs no wildcards of its own; a card of "123" also matches "A12345".
                strSql.Append(" and SerialID like '%' + :userCard + '%' ");
            }

            // default(DateTime) means no lower bound; only the date part is kept, so any time of
            // day in startDate is widened to midnight.
            if (startDate != default(DateTime))
            {
                strSql.Append(" and [Date] >= '" + startDate.ToString("yyyy-MM-dd") + " 00:00:00' ");
            }

            if (endDate != default(DateTime))
            {
                // The end is widened to 23:59:59 of endDate so that the whole last day is
                // included.
                strSql.Append(" and [Date] <= '" + endDate.ToString("yyyy-MM-dd") + " 23:59:59'");
            }

            // A bar filter replaces the group filter entirely; groupCode is ignored whenever
            // barCode is set.
            if (!string.IsNullOrEmpty(barCode))
            {
                strSql.Append(" and BarCode = :barCode ");
            }
            else
            {
                // The literal "全部", like null or empty, applies no group filter, while "未分组"
                // matches rows whose GroupCode is null or empty instead of being bound as a value.
                if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部")
                {
                    if (groupCode == "未分组")
                    {
                        strSql.Append(" and (GroupCode is null or GroupCode = '') ");
                    }
                    else
                    {
                        strSql.Append(" and GroupCode = :groupCode ");
                    }
                }
            }

            // The grouping keys must match the non-aggregated select columns, and the ordering
            // puts the heaviest users first.
            strSql.Append(" group by GroupCode, BarCode, BarName, TrueName, SerialID ");
            strSql.Append(" order by sum(UseTime) desc ");

            ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
            // The session comes from the factory ActiveRecord holds for CashBook, which decides
            // the connection this raw SQL runs on.
            ISession session = holder.CreateSession(typeof(CashBook));
            ISQLQuery query = session.CreateSQLQuery(strSql.ToString());

            // Bindings repeat exactly the conditions used while building the SQL: binding a name
            // with no placeholder, or leaving a placeholder unbound, makes NHibernate fail the
            // query, so both places must change together.
            if (!string.IsNullOrEmpty(userCard))
                query.SetString("userCard", userCard);
            if (!string.IsNullOrEmpty(barCode))
                query.SetString("barCode", barCode);
            else if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部" && groupCode != "未分组")
                query.SetString("groupCode", groupCode);

            System.Collections.IList result;
            // Disposing closes the session after List; the rows are plain object arrays, so
            // nothing needs the session afterwards.
            using (session)
            {
                result = query.List();
            }
            // An empty result returns null, so callers must check for null rather than for an
            // empty list.
            if (result != null && result.Count > 0)
            {
                List<UseTimeItem> list = new List<UseTimeItem>();

                foreach (var item in result)
                {
                    // Each row of a multi-column SQL query is an object[] in select-list order, so
                    // indexes 0 to 5 follow the select columns and the casts must match the types
                    // the database returns.
                    object[] row = (object[])item;

                    UseTimeItem useTime = new UseTimeItem();
                    useTime.GroupCode = (string)row[0];
                    useTime.BarCode = (string)row[1];
                    useTime.BarName = (string)row[2];
                    useTime.TrueName = (string)row[3];
                    useTime.SerialID = (string)row[4];
                    useTime.Time = (int)row[5];

                    list.Add(useTime);
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// Returns the hourly rows of OnlineStatisticsHistory, with the date reduced to a
        /// yyyy-mm-dd string by CONVERT style 120 truncated to 10 characters; no grouping or
        /// ordering is applied, so rows come in whatever order the database returns.
        /// </summary>
        public List<OnlineItem> OnlineMemberStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select Convert(varchar(10), [Date], 120) as [DateTime], [Hour], Members ");
            strSql.Append("from OnlineStatisticsHistory ");
            strSql.Append("where 1 = 1 ");

            if (!string.IsNullOrEmpty(barCode))
            {
                strSql.Append(" and BarCode = :barCode ");
            }
            else
            {
                if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部")
                {
                    if (groupCode == "未分组")
                    {
                        strSql.Append(" and (GroupCode is null or GroupCode = '') ");
                    }
                    else
                    {
                        strSql.Append(" and GroupCode = :groupCode ");
                    }
                }
            }

            // Here the date filters follow the bar and group filter, which does not change the
            // result because every condition is joined with and.
            if (startDate != default(DateTime))
            {
                strSql.Append(" and [Date] >= '" + startDate.ToString("yyyy-MM-dd") + " 00:00:00' ");
            }

            if (endDate != default(DateTime))
            {
                strSql.Append(" and [Date] <= '" + endDate.ToString("yyyy-MM-dd") + " 23:59:59' ");
            }

            ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
            ISession session = holder.CreateSession(typeof(CashBook));
            ISQLQuery query = session.CreateSQLQuery(strSql.ToString());

            if (!string.IsNullOrEmpty(barCode))
                query.SetString("barCode", barCode);
            else if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部" && groupCode != "未分组")
                query.SetString("groupCode", groupCode);

            System.Collections.IList result;
            using (session)
            {
                result = query.List();
            }
            if (result != null && result.Count > 0)
            {
                List<OnlineItem> list = new List<OnlineItem>();

                foreach (var item in result)
                {
                    object[] row = (object[])item;

                    OnlineItem onlineItem = new OnlineItem();
                    onlineItem.DateTime = (string)row[0];
                    onlineItem.Hour = (int)row[1];
                    onlineItem.Members = (int)row[2];

                    list.Add(onlineItem);
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// Ranks members by total Fee; grouping only on TrueName and SerialID merges a member's
        /// rows across every bar and group that passed the filters, and Times is summed into Num.
        /// </summary>
        public List<FeeItem> FeeRankingStatistics(string groupCode, string barCode, string userCard, DateTime startDate, DateTime endDate)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select TrueName, SerialID, sum(Fee) as iFee, sum(UseTime) as Time, sum(Times) as Num ");
            strSql.Append("from ComputerStatisticsHistory ");
            strSql.Append("where 1 = 1 ");
            if (!string.IsNullOrEmpty(userCard))
            {
                strSql.Append(" and SerialID like '%' + :userCard + '%' ");
            }

            if (startDate != default(DateTime))
            {
                strSql.Append(" and [Date] >= '" + startDate.ToString("yyyy-MM-dd") + " 00:00:00' ");
            }

            if (endDate != default(DateTime))
            {
                strSql.Append(" and [Date] <= '" + endDate.ToString("yyyy-MM-dd") + " 23:59:59'");
            }

            if (!string.IsNullOrEmpty(barCode))
            {
                strSql.Append(" and BarCode = :barCode ");
            }
            else
            {
                if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部")
                {
                    if (groupCode == "未分组")
                    {
                        strSql.Append(" and (GroupCode is null or GroupCode = '') ");
                    }
                    else
                    {
                        strSql.Append(" and GroupCode = :groupCode ");
                    }
                }
            }

            strSql.Append(" group by TrueName, SerialID ");
            strSql.Append(" order by sum(Fee) desc");

            ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
            ISession session = holder.CreateSession(typeof(CashBook));
            ISQLQuery query = session.CreateSQLQuery(strSql.ToString());

            if (!string.IsNullOrEmpty(userCard))
                query.SetString("userCard", userCard);
            if (!string.IsNullOrEmpty(barCode))
                query.SetString("barCode", barCode);
            else if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部" && groupCode != "未分组")
                query.SetString("groupCode", groupCode);

            System.Collections.IList result;
            using (session)
            {
                result = query.List();
            }
            if (result != null && result.Count > 0)
            {
                List<FeeItem> list = new List<FeeItem>();

                foreach (var item in result)
                {
                    object[] row = (object[])item;

                    FeeItem feeItem = new FeeItem();
                    feeItem.TrueName = (string)row[0];
                    feeItem.SerialID = (string)row[1];
                    feeItem.Fee = (int)row[2];
                    feeItem.Time = (int)row[3];
                    feeItem.Num = (int)row[4];

                    list.Add(feeItem);
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// Counts and sums cash-book entries per day and per 1000-unit band of iCash; barCode and
        /// groupCode restrict through tBarInfo rather than through columns on the book row.
        /// </summary>
        public List<ChargeItem> RechargeStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate)
        {
            StringBuilder strSql = new StringBuilder();
            // With integer iCash the division truncates: 2500 / 1000 and 2999 / 1000 both give
            // band 2, so scope is the amount band and times is the number of entries in it.
            strSql.Append("select CONVERT(varchar(10), book.tDateTime, 120) as createdate, book.iCash / 1000 as scope, COUNT(book.iCashBookID) as times, Sum(book.iCash) as iCash ");
            // {0} is a string.Format slot filled with strWhere further down, so the bar and group
            // conditions land in the left join's on clause rather than in the where clause.
            strSql.Append(" from tCashBook book left join tBarInfo bar on bar.sBarCode = book.sBarCode {0} ");
            strSql.Append(" where 1 = 1 ");

            // Whenever a bar or any group other than the all-groups literal is chosen, books whose
            // join found no matching bar are dropped, which makes the filtered left join act as an
            // inner one; with no filter, books without a bar row are kept.
            if (!string.IsNullOrEmpty(barCode) || (string.IsNullOrEmpty(barCode) && !string.IsNullOrEmpty(groupCode) && groupCode != "全部"))
            {
                strSql.Append(" and bar.sBarCode is not null ");
            }

            if (startDate != default(DateTime))
            {
                strSql.Append(" and  book.tDateTime >= '" + startDate.ToString("yyyy-MM-dd") + " 00:00:00' ");
            }

            if (endDate != default(DateTime))
            {
                strSql.Append(" and book.tDateTime <= '" + endDate.ToString("yyyy-MM-dd") + " 23:59:59' ");
            }

            // The group keys repeat the select expressions exactly, as SQL Server requires for
            // non-aggregated expressions.
            strSql.Append(" group by CONVERT(varchar(10), book.tDateTime, 120), book.iCash / 1000 ");

            // The join condition is built after the rest of the statement and spliced in
            // afterwards; it uses the tBarInfo column names sBarCode and sGroupCode.
            string strWhere = "";
            if (!string.IsNullOrEmpty(barCode))
            {
                strWhere = " and bar.sBarCode = :barCode ";
            }
            else
            {
                if (string.IsNullOrEmpty(groupCode) || groupCode == "全部")
                {
                    strWhere = "";
                }
                else if (groupCode == "未分组")
                {
                    strWhere = " and (bar.sGroupCode is null or bar.sGroupCode = '') ";
                }
                else
                {
                    strWhere = " and bar.sGroupCode = :groupCode ";
                }
            }

            // string.Format treats every brace as a format item, so the SQL text must contain no
            // other { or } characters.
            string strResult = string.Format(strSql.ToString(), strWhere);

            ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
            ISession session = holder.CreateSession(typeof(CashBook));
            ISQLQuery query = session.CreateSQLQuery(strResult);

            if (!string.IsNullOrEmpty(barCode))
                query.SetString("barCode", barCode);
            else if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部" && groupCode != "未分组")
                query.SetString("groupCode", groupCode);

            System.Collections.IList result;
            using (session)
            {
                result = query.List();
            }
            if (result != null && result.Count > 0)
            {
                List<ChargeItem> list = new List<ChargeItem>();

                foreach (var item in result)
                {
                    object[] row = (object[])item;

                    ChargeItem chargeItem = new ChargeItem();
                    chargeItem.Date = (string)row[0];
                    chargeItem.Scope = (int)row[1];
                    chargeItem.Times = (int)row[2];
                    chargeItem.Cash = (int)row[3];

                    list.Add(chargeItem);
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// Sums UseTime and Fee per calendar day, keyed by the yyyy-mm-dd string of Date; the
        /// results are not ordered.
        /// </summary>
        public List<ConsumeItem> ConsumeStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select CONVERT(varchar(10), [Date], 120) as stoptime, sum(UseTime) as iUseTime, Sum(Fee) as iFee ");
            strSql.Append(" from ComputerStatisticsHistory ");
            strSql.Append(" where 1 = 1 ");
            if (startDate != default(DateTime))
            {
                strSql.Append(" and [Date] >= '" + startDate.ToString("yyyy-MM-dd") + " 00:00:00' ");
            }

            if (endDate != default(DateTime))
            {
                strSql.Append(" and [Date] <= '" + endDate.ToString("yyyy-MM-dd") + " 23:59:59' ");
            }

            if (!string.IsNullOrEmpty(barCode))
            {
                strSql.Append(" and BarCode = :barCode ");
            }
            else
            {
                if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部")
                {
                    if (groupCode == "未分组")
                    {
                        strSql.Append(" and (GroupCode is null or GroupCode = '') ");
                    }
                    else
                    {
                        strSql.Append(" and GroupCode = :groupCode ");
                    }
                }
            }

            strSql.Append(" group by CONVERT(varchar(10), [Date], 120)");

            ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
            ISession session = holder.CreateSession(typeof(CashBook));
            ISQLQuery query = session.CreateSQLQuery(strSql.ToString());

            if (!string.IsNullOrEmpty(barCode))
                query.SetString("barCode", barCode);
            else if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部" && groupCode != "未分组")
                query.SetString("groupCode", groupCode);

            System.Collections.IList result;
            using (session)
            {
                result = query.List();
            }
            if (result != null && result.Count > 0)
            {
                List<ConsumeItem> list = new List<ConsumeItem>();

                foreach (var item in result)
                {
                    object[] row = (object[])item;

                    ConsumeItem consumeItem = new ConsumeItem();
                    consumeItem.DateTime = (string)row[0];
                    consumeItem.Time = (int)row[1];
                    consumeItem.Fee = (int)row[2];

                    list.Add(consumeItem);
                }

                return list;
            }

            return null;
        }
    }
}
