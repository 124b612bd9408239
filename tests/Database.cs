using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;
using Mono.Data.Sqlite;
using SyraZo.Entities;
using Xunit;

namespace SyraZo.Tests
{
    /// <summary>
    /// A fresh database made from the site's schema.sql, with ActiveRecord started the way Application_Start
    /// starts it; the tests that use it run one after another and clear the tables they fill.
    /// </summary>
    public static class Database
    {
        private static readonly object started = Start();

        private static object Start()
        {
            // The tests' folder, with the site's Web.config in it, stands as the ASP.NET application whose
            // configuration System.Web reads.
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            string dir = Path.Combine(Path.GetTempPath(), "syrazo-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql");
            Execute(File.ReadAllText(schema));
            IConfigurationSource source = ConfigurationManager.GetSection("activerecord") as IConfigurationSource;
            ActiveRecordStarter.Initialize(Assembly.GetAssembly(typeof(User)), source);
            return dir;
        }

        /// <summary>Runs SQL on the test database; values bind to @p0, @p1, ...</summary>
        public static void Execute(string sql, params object[] values)
        {
            Run(sql, values, command => command.ExecuteNonQuery());
        }

        public static int Count(string sql, params object[] values)
        {
            return Run(sql, values, command => Convert.ToInt32(command.ExecuteScalar()));
        }

        private static T Run<T>(string sql, object[] values, Func<SqliteCommand, T> work)
        {
            string path = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "syrazo.db");
            using (var connection = new SqliteConnection("Data Source=" + path))
            using (SqliteCommand command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                return work(command);
            }
        }

        /// <summary>Starts the database once and empties the given tables.</summary>
        public static void Clear(params string[] tables)
        {
            GC.KeepAlive(started);
            foreach (string table in tables)
            {
                Execute("delete from " + table);
            }
        }
    }

    [CollectionDefinition("database", DisableParallelization = true)]
    public class DatabaseCollection
    {
    }
}
