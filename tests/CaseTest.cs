/*
 * Base class for the plugin tests, which run directly against the database the plugins use. xUnit
 * creates a new instance for every test, so the constructor empties all four schemas before each
 * one, and the assembly attribute stops parallel runs from truncating tables under one another.
 * Tests seed data with SeedCase and SeedRows, call the host through Run, then read the results
 * with Count and Scalar.
 */
using System;
using System.IO;
using HighWayHost;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HighWay.Plugins.Tests
{
    /// <summary>
    /// 每个测试前清空各库的表；一个流程实例：T_PROINST 1，T_HIGHWAYPROINST 10，一张审批表
    /// </summary>
    public abstract class CaseTest
    {
        /// <summary>
        /// With a base directory of /app/bin/, the trim gives /app/bin and GetDirectoryName gives
        /// /app, the parent of the output folder.
        /// </summary>
        protected static readonly string Root = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));

        protected CaseTest()
        {
            // Builds one string of TRUNCATE statements covering every table in the four schemas;
            // if none exist, GROUP_CONCAT yields NULL and the cast fails.
            string tables = (string)Scalar("SELECT GROUP_CONCAT(CONCAT('TRUNCATE TABLE ', TABLE_SCHEMA, '.', TABLE_NAME, ';') SEPARATOR '') FROM information_schema.TABLES"
                + " WHERE TABLE_SCHEMA IN ('HIGHWAY_RUNNING', 'HIGHWAY_STORAGE', 'HIGHWAY_HISTORY', 'WORKFLOW_INSTANCE')");
            Execute(tables);
        }

        /// <summary>
        /// Inserts by column position: instance 1, case 10 pointing at it with the staff name, and
        /// approval 1 on case 10.
        /// </summary>
        protected static void SeedCase(int type, string prodefName = "流程", string staffName = "王五【财务】")
        {
            Execute("INSERT INTO WORKFLOW_INSTANCE.T_PROINST VALUES (1, @name, @type);"
                + "INSERT INTO HIGHWAY_RUNNING.T_HIGHWAYPROINST VALUES (10, 1, @staff);"
                + "INSERT INTO HIGHWAY_RUNNING.T_APPROVED VALUES (1, 10, 1010, '李四');", "@name", prodefName, "@type", type, "@staff", staffName);
        }

        /// <summary>
        /// 每张表一行，指向流程实例
        /// </summary>
        protected static void SeedRows(string[] tables)
        {
            foreach (string table in tables)
            {
                // By default each table gets row 1 on case 10; the named cases need other columns.
                switch (table)
                {
                    case "T_ATTACHMENT":
                        Execute("INSERT INTO HIGHWAY_RUNNING.T_ATTACHMENT VALUES (1, 10, 'f.txt')");
                        break;
                    case "T_INITIATION_DOCUMENT":
                        Execute("INSERT INTO HIGHWAY_RUNNING.T_INITIATION_DOCUMENT VALUES (1, 10)");
                        break;
                    case "T_RECEIPTDOCUMENT":
                        Execute("INSERT INTO HIGHWAY_RUNNING.T_RECEIPTDOCUMENT VALUES (1, 1)");
                        break;
                    case "T_EXPENSEBILL":
                        Execute("INSERT INTO HIGHWAY_RUNNING.T_EXPENSEBILL (EXPENSEBILL_ID, HIGHWAYPROINST_ID, EXPENSEBILL_TYPE, PAYMENT_LOWER) VALUES (1, 10, 2000, 5)");
                        break;
                    case "T_EXPENSEDETAIL":
                        // This row points at bill 1, not at case 10.
                        Execute("INSERT INTO HIGHWAY_RUNNING.T_EXPENSEDETAIL (EXPENSEDETAIL_ID, EXPENSEBILL_ID, BILL_AMOUNT) VALUES (1, 1, 3)");
                        break;
                    default:
                        // The key column comes from the table name: T_TENDER gives TENDER_ID.
                        Execute("INSERT INTO HIGHWAY_RUNNING." + table + " (" + table.Substring(2) + "_ID, HIGHWAYPROINST_ID) VALUES (1, 10)");
                        break;
                }
            }
        }

        /// <summary>
        /// 经启动程序对流程实例 1 执行一项操作，返回插件的信息
        /// </summary>
        protected static string Run(string operation, bool expected)
        {
            string message;
            // The result is asserted before the message is returned, so failure tests can still
            // compare the message.
            Assert.Equal(expected, Program.Run(operation, 1, out message));
            return message;
        }

        protected static string UploadedFile(string folder)
        {
            // The file has the same name as the attachment row from SeedRows, and its path is
            // returned so delete tests can check that the file is gone.
            string directory = Path.Combine(Root, "UploadImageDir", folder);
            Directory.CreateDirectory(directory);
            File.WriteAllText(Path.Combine(directory, "f.txt"), "f");
            return Path.Combine(directory, "f.txt");
        }

        protected static long Count(string table)
        {
            return Convert.ToInt64(Scalar("SELECT COUNT(*) FROM " + table));
        }

        protected static object Scalar(string sql)
        {
            // Uses its own connection, outside the plugin's transaction, so it sees only committed
            // rows.
            using (MySqlConnection connection = Open())
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                return command.ExecuteScalar();
            }
        }

        protected static void Execute(string sql, params object[] parameters)
        {
            using (MySqlConnection connection = Open())
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                // Arguments alternate name and value, e.g. "@type", 2000.
                for (int i = 0; i < parameters.Length; i += 2)
                {
                    command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
                }
                command.ExecuteNonQuery();
            }
        }

        private static MySqlConnection Open()
        {
            // Falls back to the same server as the Transaction stub, so tests and plugin share one
            // database; here only a null variable falls back.
            MySqlConnection connection = new MySqlConnection(Environment.GetEnvironmentVariable("HIGHWAY_CONNECTION")
                ?? "Server=127.0.0.1;User ID=highway;Password=highway;CharSet=utf8mb4");
            connection.Open();
            return connection;
        }
    }
}
