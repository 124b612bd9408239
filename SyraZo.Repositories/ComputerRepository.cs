using Castle.ActiveRecord;
using NHibernate;
using SyraZo.Common;
using SyraZo.Entities;
using SyraZo.IRepositories;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SyraZo.Repositories
{
    /// <summary>
    /// Computer logs, member accounts and their amounts, clean-up requests, member statistics, the auto-deposit
    /// switch and the cloud upload queue. Values go to the SQL as parameters; table names come only from the
    /// fixed lists below.
    /// </summary>
    public class ComputerRepository : CommonRepository<ComputerLog>, IComputerRepository
    {
        /// <summary>
        /// The tables the clean-up page can empty, each with the date column its rows are cut off by.
        /// </summary>
        private static readonly Dictionary<string, string> CleanTables = new Dictionary<string, string>
        {
            { "tCashBook", "tDateTime" },
            { "tAccountLog", "tDateTime" },
            { "tHandOver", "tStartTime" },
            { "tComputerLog", "dtStartTime" },
            { "tAccountCenter", "tCreateDate" },
        };

        /// <summary>
        /// The tables that hold one member's rows, keyed by _sSerialID.
        /// </summary>
        private static readonly string[] MemberTables = { "tAccountCenter", "tAccountPresent", "tAccountMoney", "tAccountDeposit" };

        /// <summary>
        /// The tDict row that holds the auto-deposit switch in paramint.
        /// </summary>
        private const int AutoDepositDictId = 100;

        private const string NoDate = "1900-01-01";

        private static IList Query(string sql, params object[] values)
        {
            using (ISession session = ActiveRecordMediator.GetSessionFactoryHolder().CreateSession(typeof(ComputerLog)))
            {
                return Bind(session.CreateSQLQuery(sql), values).List();
            }
        }

        private static int Execute(string sql, params object[] values)
        {
            using (ISession session = ActiveRecordMediator.GetSessionFactoryHolder().CreateSession(typeof(ComputerLog)))
            using (ITransaction transaction = session.BeginTransaction())
            {
                int rows = Bind(session.CreateSQLQuery(sql), values).ExecuteUpdate();
                transaction.Commit();
                return rows;
            }
        }

        /// <summary>Binds values to :p0, :p1, ... in order.</summary>
        private static ISQLQuery Bind(ISQLQuery query, object[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] == null)
                {
                    query.SetParameter("p" + i, null, NHibernateUtil.String);
                }
                else
                {
                    query.SetParameter("p" + i, values[i]);
                }
            }
            query.SetTimeout(3600);
            return query;
        }

        private static int Count(string sql, params object[] values)
        {
            return Convert.ToInt32(Query(sql, values)[0]);
        }

        public List<ViewAccount> GetAccount()
        {
            return Query("select iAccountID, sSerialID from tAccountCenter").Cast<object[]>()
                .Select(row => new ViewAccount { iAccountID = Convert.ToInt64(row[0]), sSerialID = (string)row[1] }).ToList();
        }

        /// <summary>
        /// Sessions started in the range; the bounds are DateTime.ToString() text, and DateTime.MinValue
        /// leaves that side open.
        /// </summary>
        public List<ViewComputer> GetComputer(string startTime, string endTime)
        {
            StringBuilder sql = new StringBuilder("select iID, sSerialID, sTrueName from tComputerLog where 1 = 1");
            List<object> values = new List<object>();
            AddDateRange(sql, values, "dtStartTime", DateTime.Parse(startTime), DateTime.Parse(endTime));
            return Query(sql.ToString(), values.ToArray()).Cast<object[]>()
                .Select(row => new ViewComputer { iID = Convert.ToInt64(row[0]), sSerialID = (string)row[1], sTrueName = (string)row[2] }).ToList();
        }

        /// <summary>Bounds the column by whichever side is set; DateTime.MinValue leaves that side open.</summary>
        private static void AddDateRange(StringBuilder sql, List<object> values, string column, DateTime start, DateTime end)
        {
            if (start != DateTime.MinValue)
            {
                sql.AppendFormat(" and {0} >= :p{1}", column, values.Count);
                values.Add(start);
            }
            if (end != DateTime.MinValue)
            {
                sql.AppendFormat(" and {0} <= :p{1}", column, values.Count);
                values.Add(end);
            }
        }

        /// <summary>One member's row per venue of an amount table: venue, plain amount, serial, encrypted amount.</summary>
        private static IEnumerable<object[]> Amounts(string table, string amount, string text, string serialID)
        {
            return Query(string.Format("select sBarCode, {1}, sSerialID, {2} from {0} where sSerialID = :p0", table, amount, text), serialID).Cast<object[]>();
        }

        public List<AccountPresentView> GetPrents(string SerialID)
        {
            return Amounts("tAccountPresent", "iPresent", "sPresent", SerialID)
                .Select(row => new AccountPresentView { BarCode = (string)row[0], Present = Convert.ToInt32(row[1] ?? 0), SerialID = (string)row[2], SPresent = (string)row[3] }).ToList();
        }

        public List<AccountMoneyView> GetMoney(string SerialID)
        {
            return Amounts("tAccountMoney", "iMoney", "sMoney", SerialID)
                .Select(row => new AccountMoneyView { BarCode = (string)row[0], Money = Convert.ToInt32(row[1] ?? 0), SerialID = (string)row[2], SMoney = (string)row[3] }).ToList();
        }

        public List<AccountDepositView> GetDeposit(string SerialID)
        {
            return Amounts("tAccountDeposit", "iDeposit", "sDeposit", SerialID)
                .Select(row => new AccountDepositView { BarCode = (string)row[0], Deposit = Convert.ToInt32(row[1] ?? 0), SerialID = (string)row[2], SDeposit = (string)row[3] }).ToList();
        }

        /// <summary>Rows and space of each table the clean-up page can empty.</summary>
        public List<CleanDataView> GetCleanData()
        {
            return CleanTables.Keys.Select(table => (object[])Query("exec sp_spaceused '" + table + "'")[0]).Select(row => new CleanDataView
            {
                TableName = (string)row[0],
                RecordCount = int.Parse(((string)row[1]).Trim()),
                SpaceUsed = (string)row[2],
                Used = (string)row[3],
                IndexUsed = (string)row[4],
                UnUsed = (string)row[5],
            }).ToList();
        }

        /// <summary>
        /// Deletes each listed table's rows older than its date, writes one tClearData_LOG row saying what went,
        /// and marks the pending request done.
        /// </summary>
        public void CleanData(List<OperateDataView> list, string userName)
        {
            List<string> cleared = new List<string>();
            foreach (OperateDataView item in list.Where(o => CleanTables.ContainsKey(o.TableName)))
            {
                DateTime before = DateTime.Parse(item.CreateTime);
                int rows = Execute(string.Format("delete from {0} where {1} < :p0", item.TableName, CleanTables[item.TableName]), before);
                cleared.Add(string.Format("{0}：{1:yyyy-MM-dd}之前{2}条", item.TableName, before, rows));
            }
            ActiveRecordMediator.SaveAndFlush(new TClearData_LOG { OperUser = userName, OperTime = DateTime.Now, ClearDesc = string.Join("；", cleared) });
            UpdateClean();
        }

        /// <summary>Deletes the member's account and amount rows; the guid is not needed to find them.</summary>
        public int DeleteMember(string _sSerialID, string guid)
        {
            int[] rows = MemberTables.Select(table => Execute("delete from " + table + " where _sSerialID = :p0", _sSerialID)).ToArray();
            return rows[0];
        }

        public int DeleteOnlineMember(string _sSerialID, string barCode, string linkGuid)
        {
            return Execute("delete from tAccountOnline where _sSerialID = :p0 and isnull(sBarCode, '') = isnull(:p1, '') and isnull(sLinkGuid, '') = isnull(:p2, '')",
                _sSerialID, barCode, linkGuid);
        }

        #region 清理请求

        public int CountClean()
        {
            return Count("select count(*) from tCleanTime where iState = 0");
        }

        /// <summary>A table left out of the request gets 1900-01-01, which the clean-up job skips.</summary>
        public int InsertClean(CleanTime vo)
        {
            string[] dates = { vo.DtMoneyTime, vo.DtAccounttime, vo.DtLoginTime, vo.DtHandTime, vo.DtMemberTime };
            return Execute("insert into tCleanTime (dtMoneyTime, dtAccountTime, dtLoginTime, dtHandTime, dtMemberTime, iState, dtCreateTime) values (:p0, :p1, :p2, :p3, :p4, 0, :p5)",
                dates.Select(d => (object)DateTime.Parse(string.IsNullOrEmpty(d) ? NoDate : d)).Concat(new object[] { DateTime.Now }).ToArray());
        }

        /// <summary>The oldest pending request as "yyyy-MM-dd" dates, or null when none is pending.</summary>
        public CleanTime getClean()
        {
            IList rows = Query("select dtMoneyTime, dtAccountTime, dtLoginTime, dtHandTime, dtMemberTime from tCleanTime where iID = (select min(iID) from tCleanTime where iState = 0)");
            if (rows.Count == 0)
            {
                return null;
            }
            string[] dates = ((object[])rows[0]).Select(d => Convert.ToDateTime(d).ToString("yyyy-MM-dd")).ToArray();
            return new CleanTime { DtMoneyTime = dates[0], DtAccounttime = dates[1], DtLoginTime = dates[2], DtHandTime = dates[3], DtMemberTime = dates[4] };
        }

        public int UpdateClean()
        {
            return Execute("update tCleanTime set iState = 1, dtCleanTime = :p0 where iID = (select min(iID) from tCleanTime where iState = 0)", DateTime.Now);
        }

        #endregion

        #region 会员统计

        /// <summary>
        /// Copies one tAccountReport row per card of tAccountCenter that the condition picks, and gives the new
        /// rows the decrypted serial, masked, as sSerialIDDes.
        /// </summary>
        private static int InsertReports(string condition, params object[] values)
        {
            int rows = Execute("insert into tAccountReport (tStartDate, sBarCode, sSerialID, sIDNumber, sTrueName, iCountType, sLevelName, tCreateDate, sUserName, iMoney, iPresent, iDeposit, tCreateTime, iAccountID, iSecond) " +
                "select tCreateDate, sBarCode, sSerialID, sIDNumber, sTrueName, iCountType, sLevelName, tCreateDate, sUserName, iMoney, iPresent, iDeposit, :p0, iAccountID, 0 from tAccountCenter c where " + condition,
                new object[] { DateTime.Now }.Concat(values).ToArray());
            foreach (string serial in Query("select distinct sSerialID from tAccountReport where sSerialIDDes is null and sSerialID is not null"))
            {
                Execute("update tAccountReport set sSerialIDDes = :p0 where sSerialID = :p1", StringData.StringSec(Aes.Decrypt(serial).Replace("\0", ""), 1), serial);
            }
            return rows;
        }

        public int CountMemberUpload()
        {
            return Count("select count(*) from tAccountReport");
        }

        /// <summary>The history: every card made before today.</summary>
        public int InsertMemberUpload()
        {
            return InsertReports("c.tCreateDate < :p1", DateTime.Today);
        }

        public int CountYesterdayMemberUpload()
        {
            return Count("select count(*) from tAccountReport where tCreateDate >= :p0 and tCreateDate < :p1", DateTime.Today.AddDays(-1), DateTime.Today);
        }

        public void StaticNewMemberYe()
        {
            InsertReports("c.tCreateDate >= :p1 and c.tCreateDate < :p2", DateTime.Today.AddDays(-1), DateTime.Today);
        }

        /// <summary>Adds the cards made before today that have no report row yet.</summary>
        public void getReport()
        {
            InsertReports("c.tCreateDate < :p1 and not exists (select 1 from tAccountReport r where r.iAccountID = c.iAccountID)", DateTime.Today);
        }

        #endregion

        #region 自动充值与字典

        /// <summary>The auto-deposit switch, or 2 when it was never saved.</summary>
        public int getDespoit()
        {
            IList rows = Query("select paramint from tDict where id = :p0", AutoDepositDictId);
            return rows.Count == 0 ? 2 : Convert.ToInt32(rows[0]);
        }

        public int InsertDespoit(int status)
        {
            return InsertDict(new Dict { id = AutoDepositDictId, paramtext1 = "自动充值", paramint = status, DictGuid = Guid.NewGuid().ToString() });
        }

        public int updateDespoit(int status)
        {
            return Execute("update tDict set paramint = :p0 where id = :p1", status, AutoDepositDictId);
        }

        /// <summary>How many tDict rows have this id.</summary>
        public int getDict(int id)
        {
            return Count("select count(*) from tDict where id = :p0", id);
        }

        public int InsertDict(Dict dict)
        {
            return Execute("insert into tDict (id, xuhao, paramtext1, paramtext2, paramint, DictGuid) values (:p0, :p1, :p2, :p3, :p4, :p5)",
                dict.id, dict.xuhao, dict.paramtext1, dict.paramtext2, dict.paramint, dict.DictGuid);
        }

        public int updateDict(Dict dict)
        {
            return Execute("update tDict set xuhao = :p0, paramtext1 = :p1, paramtext2 = :p2, paramint = :p3 where id = :p4",
                dict.xuhao, dict.paramtext1, dict.paramtext2, dict.paramint, dict.id);
        }

        #endregion

        #region 云盟上传队列

        public void updateBarInfoForYunMeng(string barCode)
        {
            InsertUploadYumWeb(new UploadYumWeb { DataType = "bar_info", Guid = barCode, DelFlag = 0 });
        }

        public void deleteBarInfoForYunMeng(string barCode)
        {
            InsertUploadYumWeb(new UploadYumWeb { DataType = "bar_info", Guid = barCode, DelFlag = 1 });
        }

        public void deleteMemberForYunMeng(string sSerialID)
        {
            InsertUploadYumWeb(new UploadYumWeb { DataType = "TMember", Guid = sSerialID, DelFlag = 1 });
        }

        /// <summary>Queues one record for the uploader to send to the cloud server.</summary>
        public int InsertUploadYumWeb(UploadYumWeb upload)
        {
            return Execute("insert into tUploadYumWeb (sDataType, sGuid, iDelFlag, sRemark, dtCreateTime) values (:p0, :p1, :p2, :p3, :p4)",
                upload.DataType, upload.Guid, upload.DelFlag, upload.Remark, DateTime.Now);
        }

        #endregion

        /// <summary>
        /// Sums session fees per group and venue, with the group and date rules of
        /// CashBookRepository.GetCashBookStatistics. Returns null when no rows match.
        /// </summary>
        public List<ComputerLogItem> GetComputerLogStatistics(string groupCode, string barCode, DateTime startDate, DateTime endDate)
        {
            StringBuilder sql = new StringBuilder("select bar.sGroupCode, c.sBarCode, bar.sBarName, sum(c.iFee), sum(c.iDepositFee), sum(c.iPresentFee) ");
            sql.Append("from tComputerLog c left join tBarInfo bar on bar.sBarCode = c.sBarCode ");
            List<object> values = new List<object>();
            if (!string.IsNullOrEmpty(barCode))
            {
                sql.Append(" and bar.sBarCode = :p0 ");
                values.Add(barCode);
            }
            else if (groupCode == "未分组")
            {
                sql.Append(" and (bar.sGroupCode is null or bar.sGroupCode = '') ");
            }
            else if (!string.IsNullOrEmpty(groupCode) && groupCode != "全部")
            {
                sql.Append(" and bar.sGroupCode = :p0 ");
                values.Add(groupCode);
            }
            sql.Append("where 1 = 1 ");
            if (!string.IsNullOrEmpty(barCode) || (!string.IsNullOrEmpty(groupCode) && groupCode != "全部"))
            {
                sql.Append(" and bar.sBarCode is not null ");
            }
            // Whole days, as in the cash book: from the start day's 00:00:00 to the end day's 23:59:59.
            AddDateRange(sql, values, "c.dtStartTime", startDate.Date, endDate == default(DateTime) ? endDate : endDate.Date.AddDays(1).AddSeconds(-1));
            sql.Append(" group by bar.sGroupCode, c.sBarCode, bar.sBarName");

            IList result = Query(sql.ToString(), values.ToArray());
            if (result.Count == 0)
            {
                return null;
            }
            return result.Cast<object[]>().Select(row => new ComputerLogItem
            {
                GroupCode = (string)row[0],
                BarCode = (string)row[1],
                BarName = (string)row[2],
                Fee = Convert.ToInt32(row[3] ?? 0),
                DepositFee = Convert.ToInt32(row[4] ?? 0),
                PresentFee = Convert.ToInt32(row[5] ?? 0),
            }).ToList();
        }
    }
}
