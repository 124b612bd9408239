// Part of the SQL Server stand-in: turns the T-SQL forms the program writes into SQLite's, and answers
// "exec sp_spaceused 'table'" (rows and sizes of a table) from SQLite's dbstat table.
using System.Text.RegularExpressions;

namespace SqlServer.StandIn
{
    public static class TSql
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        private static readonly Regex SpaceUsed = new Regex(@"^\s*exec\s+sp_spaceused\s+'?(\w+)'?\s*;?\s*$", Options);

        /// <summary>
        /// Only '%' + and + '%' become ||. Any other string concatenation with + stays as written,
        /// and SQLite adds such operands as numbers where SQL Server joins them.
        /// </summary>
        private static readonly string[][] Forms =
        {
            new[] { @"\bisnull\s*\(", "ifnull(" },
            new[] { @"\bconvert\s*\(\s*varchar\s*\(\s*(\d+)\s*\)\s*,\s*(.+?)\s*,\s*120\s*\)", "substr($2, 1, $1)" },
            new[] { @"\[dbo\]\.", "" },
            new[] { @"\bfrom\s+\.", "from " },
            new[] { @"'%'\s*\+", "'%' ||" },
            new[] { @"\+\s*'%'", "|| '%'" },
        };

        public static string Rewrite(string sql)
        {
            if (sql == null)
            {
                return null;
            }
            Match spaceUsed = SpaceUsed.Match(sql);
            if (spaceUsed.Success)
            {
                return string.Format(
                    "select '{0}' as name, (select count(*) from [{0}]) || '' as rows, " +
                    "((ifnull(d.size, 0) + ifnull(i.size, 0)) / 1024) || ' KB' as reserved, (ifnull(d.size, 0) / 1024) || ' KB' as data, " +
                    "(ifnull(i.size, 0) / 1024) || ' KB' as index_size, ((ifnull(d.unused, 0) + ifnull(i.unused, 0)) / 1024) || ' KB' as unused " +
                    "from (select sum(pgsize) as size, sum(unused) as unused from dbstat where name = '{0}') d, " +
                    "(select sum(pgsize) as size, sum(unused) as unused from dbstat where name in " +
                    "(select name from sqlite_master where type = 'index' and tbl_name = '{0}')) i", spaceUsed.Groups[1].Value);
            }
            foreach (string[] form in Forms)
            {
                sql = Regex.Replace(sql, form[0], form[1], Options);
            }
            return sql;
        }
    }
}
