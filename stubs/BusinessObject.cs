// 替身（stubs/）：平台数据层 ServiceModel 的业务对象基类，不是平台的原件。
// 每个业务对象对应一张表的一行，用 MySqlConnector 在所属 Transaction 的连接上执行真实的 SQL。
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySqlConnector;
using SuperMap.RealEstate.WorkFlow.Instance.Business;

namespace SuperMap.RealEstate.ServiceModel
{
    /// <summary>
    /// 业务对象基类：一行数据的全部列值，以及读写这一行的方法
    /// </summary>
    public abstract class BusinessObject
    {
        private readonly string _TableName;
        private readonly string _KeyName;
        private List<KeyValuePair<string, object>> _SearchParameters = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// 以事务构造，tableName 为“库.表”，keyName 为主键列
        /// </summary>
        protected BusinessObject(Transaction transaction, string tableName, string keyName)
        {
            this.Transaction = transaction;
            this._TableName = tableName;
            this._KeyName = keyName;
            this.PropertyObject = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 以流程实例构造，使用流程实例的事务
        /// </summary>
        protected BusinessObject(ProInst proInst, string tableName, string keyName)
            : this(proInst.Transaction, tableName, keyName)
        {
        }

        /// <summary>
        /// 所属事务
        /// </summary>
        public Transaction Transaction { get; private set; }

        /// <summary>
        /// 行的全部列值，列名不分大小写
        /// </summary>
        public Dictionary<string, object> PropertyObject { get; private set; }

        /// <summary>
        /// 读取一列的值，空值返回类型默认值
        /// </summary>
        protected TValue GetValue<TValue>(string column)
        {
            object value;
            if (!PropertyObject.TryGetValue(column, out value) || value == null)
            {
                return default(TValue);
            }
            return (TValue)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue));
        }

        /// <summary>
        /// 设置一列的值
        /// </summary>
        protected void SetValue(string column, object value)
        {
            PropertyObject[column] = value;
        }

        /// <summary>
        /// 添加查询条件：列等于值
        /// </summary>
        public void AddSearchParameter(string column, object value)
        {
            _SearchParameters.Add(new KeyValuePair<string, object>(column, value));
        }

        /// <summary>
        /// 按查询条件读取第一行，找到返回 true
        /// </summary>
        public bool Search()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> parameter in _SearchParameters)
            {
                parameters.Add(parameter.Key, parameter.Value);
            }
            return Load("WHERE " + string.Join(" AND ", parameters.Keys.Select(column => column + " = @" + column)), parameters);
        }

        /// <summary>
        /// 按主键读取，找到返回 true
        /// </summary>
        public bool Select()
        {
            return Load("WHERE " + _KeyName + " = @" + _KeyName, KeyParameter());
        }

        /// <summary>
        /// 插入本行；主键为空时由数据库生成，并回填到本对象
        /// </summary>
        public void Insert()
        {
            List<string> columns = PropertyObject.Where(column => column.Value != null).Select(column => column.Key).ToList();
            using (MySqlCommand command = CreateCommand("INSERT INTO " + _TableName + " (" + string.Join(", ", columns) + ") VALUES ("
                + string.Join(", ", columns.Select(column => "@" + column)) + ")", PropertyObject))
            {
                command.ExecuteNonQuery();
                if (!columns.Contains(_KeyName, StringComparer.OrdinalIgnoreCase))
                {
                    PropertyObject[_KeyName] = command.LastInsertedId;
                }
            }
        }

        /// <summary>
        /// 按主键更新本行的其他列
        /// </summary>
        public void Update()
        {
            IEnumerable<string> columns = PropertyObject.Keys.Where(column => !string.Equals(column, _KeyName, StringComparison.OrdinalIgnoreCase));
            ExecuteNonQuery("UPDATE " + _TableName + " SET " + string.Join(", ", columns.Select(column => column + " = @" + column))
                + " WHERE " + _KeyName + " = @" + _KeyName, PropertyObject);
        }

        /// <summary>
        /// 按主键删除本行
        /// </summary>
        public void Delete()
        {
            ExecuteNonQuery("DELETE FROM " + _TableName + " WHERE " + _KeyName + " = @" + _KeyName, KeyParameter());
        }

        /// <summary>
        /// 清空已读取或设置的列值
        /// </summary>
        public void ResetProperty()
        {
            PropertyObject.Clear();
        }

        /// <summary>
        /// 复制来源对象的全部列值，主键在内
        /// </summary>
        public void CopyFrom(BusinessObject source)
        {
            foreach (KeyValuePair<string, object> column in source.PropertyObject)
            {
                PropertyObject[column.Key] = column.Value;
            }
        }

        /// <summary>
        /// 复制来源对象的全部列值，主键在内；此替身对 copyAll 的两种取值都复制全部列
        /// </summary>
        public void CopyFrom(BusinessObject source, bool copyAll)
        {
            CopyFrom(source);
        }

        /// <summary>
        /// 执行查询，返回结果表
        /// </summary>
        public DataTable ExecuteDataTable(string sql)
        {
            return ExecuteDataTable(sql, null, 0, 0);
        }

        /// <summary>
        /// 执行带参数的查询，从 startRecord 行起最多取 maxRecords 行（0 为全部）
        /// </summary>
        public DataTable ExecuteDataTable(string sql, IDictionary<string, object> parameters, int startRecord, int maxRecords)
        {
            DataTable table = new DataTable();
            using (MySqlCommand command = CreateCommand(sql, parameters))
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(command))
            {
                adapter.Fill(startRecord, maxRecords, table);
            }
            return table;
        }

        /// <summary>
        /// 执行带参数的命令，返回影响的行数
        /// </summary>
        public int ExecuteNonQuery(string sql, IDictionary<string, object> parameters)
        {
            using (MySqlCommand command = CreateCommand(sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 按条件读取本表的全部行
        /// </summary>
        protected List<Dictionary<string, object>> ReadRows(string where, IDictionary<string, object> parameters)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (MySqlCommand command = CreateCommand("SELECT * FROM " + _TableName + " " + where, parameters))
            using (MySqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// 以一行数据作为本对象的新内容
        /// </summary>
        protected void Fill(Dictionary<string, object> row)
        {
            this.PropertyObject = row;
            this._SearchParameters = new List<KeyValuePair<string, object>>();
        }

        private bool Load(string where, IDictionary<string, object> parameters)
        {
            Dictionary<string, object> row = ReadRows(where, parameters).FirstOrDefault();
            if (row != null)
            {
                Fill(row);
            }
            return row != null;
        }

        private Dictionary<string, object> KeyParameter()
        {
            object key;
            PropertyObject.TryGetValue(_KeyName, out key);
            return new Dictionary<string, object> { { _KeyName, key } };
        }

        private MySqlCommand CreateCommand(string sql, IDictionary<string, object> parameters)
        {
            MySqlCommand command = Transaction.CreateCommand(sql);
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    command.Parameters.AddWithValue("@" + parameter.Key, parameter.Value);
                }
            }
            return command;
        }
    }

    /// <summary>
    /// 带类型的业务对象基类，提供按条件读取多行
    /// </summary>
    public abstract class BusinessObject<T> : BusinessObject where T : BusinessObject<T>
    {
        /// <summary>
        /// 以事务构造
        /// </summary>
        protected BusinessObject(Transaction transaction, string tableName, string keyName)
            : base(transaction, tableName, keyName)
        {
        }

        /// <summary>
        /// 以流程实例构造，使用流程实例的事务
        /// </summary>
        protected BusinessObject(ProInst proInst, string tableName, string keyName)
            : base(proInst, tableName, keyName)
        {
        }

        /// <summary>
        /// 按 where 子句读取本表的全部行
        /// </summary>
        public BusinessCollection<T> FillCollection(string where)
        {
            return FillCollection(where, null);
        }

        /// <summary>
        /// 按带参数的 where 子句读取本表的全部行
        /// </summary>
        public BusinessCollection<T> FillCollection(string where, IDictionary<string, object> parameters)
        {
            BusinessCollection<T> collection = new BusinessCollection<T>();
            foreach (Dictionary<string, object> row in ReadRows(where, parameters))
            {
                T item = (T)MemberwiseClone();
                item.Fill(row);
                collection.Add(item);
            }
            return collection;
        }
    }

    /// <summary>
    /// 业务对象集合，可作为 List 或数组使用
    /// </summary>
    public class BusinessCollection<T> : List<T>
    {
        /// <summary>
        /// 转为数组
        /// </summary>
        public static implicit operator T[](BusinessCollection<T> collection)
        {
            return collection.ToArray();
        }
    }
}
