// Stand-in for Microsoft SQL Server, which can't be had here: an NHibernate driver over SQLite (Mono.Data.Sqlite)
// that rewrites the T-SQL forms the program uses before SQLite runs them. Used with NHibernate's SQLiteDialect.
using System.Data.Common;
using Mono.Data.Sqlite;
using NHibernate.Driver;

namespace SqlServer.StandIn
{
    public class TSqlDriver : DriverBase
    {
        public override DbConnection CreateConnection()
        {
            return new SqliteConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new TSqlCommand();
        }

        public override string NamedPrefix
        {
            get { return "@"; }
        }

        public override bool UseNamedPrefixInSql
        {
            get { return true; }
        }

        public override bool UseNamedPrefixInParameter
        {
            get { return true; }
        }

        public override bool SupportsMultipleOpenReaders
        {
            get { return false; }
        }

        public override bool SupportsNullEnlistment
        {
            get { return false; }
        }
    }
}
