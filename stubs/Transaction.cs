// 替身（stubs/）：平台数据层 ServiceModel 的 Transaction，不是平台的原件。
// 它用 MySqlConnector 连接本机的 MariaDB，连接串取自环境变量 HIGHWAY_CONNECTION。
using System;
using MySqlConnector;

namespace SuperMap.RealEstate.ServiceModel
{
    /// <summary>
    /// 数据库事务：第一次使用时打开连接和事务，由调用方提交或回滚
    /// </summary>
    public class Transaction
    {
        private MySqlConnection _Connection;
        private MySqlTransaction _DbTransaction;

        /// <summary>
        /// 在当前事务上创建命令；第一次使用时打开连接和事务
        /// </summary>
        internal MySqlCommand CreateCommand(string sql)
        {
            if (_Connection == null)
            {
                string connectionString = Environment.GetEnvironmentVariable("HIGHWAY_CONNECTION");
                if (string.IsNullOrEmpty(connectionString))
                {
                    connectionString = "Server=127.0.0.1;User ID=highway;Password=highway;CharSet=utf8mb4";
                }
                _Connection = new MySqlConnection(connectionString);
                _Connection.Open();
                _DbTransaction = _Connection.BeginTransaction();
            }
            return new MySqlCommand(sql, _Connection, _DbTransaction);
        }

        /// <summary>
        /// 提交事务并关闭连接
        /// </summary>
        public void Commit()
        {
            End(true);
        }

        /// <summary>
        /// 回滚事务并关闭连接
        /// </summary>
        public void Rollback()
        {
            End(false);
        }

        private void End(bool commit)
        {
            if (_Connection == null)
            {
                return;
            }
            if (commit)
            {
                _DbTransaction.Commit();
            }
            else
            {
                _DbTransaction.Rollback();
            }
            _Connection.Dispose();
            _Connection = null;
            _DbTransaction = null;
        }
    }
}
