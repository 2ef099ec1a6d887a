using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace SolleVik.DataAccess
{
    public enum DataProvider { SQLite }

    public enum DatabaseType { SQLite }

    /// <summary>
    /// A command: SQL text (or, for inserts, updates and deletes, a table name) and its named
    /// values. The values always go to the database as parameters.
    /// </summary>
    public class CommandConfig
    {
        public string Sql;
        public Dictionary<string, object> Params = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public CommandConfig(string sql)
        {
            Sql = sql;
        }
    }

    /// <summary>
    /// A query: its Params become "column = value" conditions joined by AND.
    /// </summary>
    public class QueryCommandConfig : CommandConfig
    {
        public QueryCommandConfig(string sql) : base(sql) { }
    }

    /// <summary>
    /// An update of a table: Params are the columns set, FilterParams the row conditions.
    /// </summary>
    public class UpdateCommandConfig : CommandConfig
    {
        public Dictionary<string, object> FilterParams = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public UpdateCommandConfig(string table) : base(table) { }
    }

    /// <summary>
    /// A database connection.
    /// </summary>
    public class DbNetSession
    {
        public DbConnection Connection;
        public bool CloseConnectionOnError = true;

        public DbNetSession(string connectionString, DataProvider provider, DatabaseType databaseType)
        {
            Connection = new SQLiteConnection(connectionString);
        }

        public void HandleError(Exception ex)
        {
            if (CloseConnectionOnError && Connection.State != ConnectionState.Closed)
                Connection.Close();
            throw ex;
        }
    }

    /// <summary>
    /// Runs commands on a session; a singleton query keeps its row for ReaderValue.
    /// </summary>
    public class DbNetData : IDisposable
    {
        private readonly DbNetSession _Session;
        private DbDataReader _Reader;

        public bool AllowUnqualifiedUpdates;
        public bool ReturnAutoIncrementValue;

        public DbNetData(DbNetSession session)
        {
            _Session = session;
        }

        public void Init()
        {
            Close();
        }

        public void Close()
        {
            if (_Reader != null)
            {
                _Reader.Dispose();
                _Reader = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        private DbCommand NewCommand(string sql, IEnumerable<KeyValuePair<string, object>> values, string prefix)
        {
            Close();
            DbCommand cmd = _Session.Connection.CreateCommand();
            cmd.CommandText = sql;
            foreach (KeyValuePair<string, object> kv in values)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@" + prefix + kv.Key;
                p.Value = kv.Value ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        private static string Conditions(IEnumerable<string> columns, string prefix)
        {
            return string.Join(" AND ", columns.Select(c => c + " = @" + prefix + c).ToArray());
        }

        public int ExecuteNonQuery(CommandConfig cmd)
        {
            using (DbCommand c = NewCommand(cmd.Sql, cmd.Params, ""))
                return c.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs the query with its Params as conditions; true when a row was found, which
        /// ReaderValue then reads.
        /// </summary>
        public bool ExecuteSingletonQuery(QueryCommandConfig cmd)
        {
            string sql = cmd.Sql;
            if (cmd.Params.Count > 0)
                sql += " WHERE " + Conditions(cmd.Params.Keys, "");
            DbCommand c = NewCommand(sql, cmd.Params, "");
            _Reader = c.ExecuteReader();
            if (_Reader.Read()) return true;
            Close();
            return false;
        }

        public object ReaderValue(string column)
        {
            return _Reader[column];
        }

        /// <summary>
        /// Inserts a row into the table named by cmd.Sql; returns the new row id when
        /// ReturnAutoIncrementValue is set.
        /// </summary>
        public object ExecuteInsert(CommandConfig cmd)
        {
            string cols = string.Join(", ", cmd.Params.Keys.ToArray());
            string vals = string.Join(", ", cmd.Params.Keys.Select(k => "@" + k).ToArray());
            using (DbCommand c = NewCommand("INSERT INTO " + cmd.Sql + " (" + cols + ") VALUES (" + vals + ")", cmd.Params, ""))
            {
                c.ExecuteNonQuery();
            }
            if (!ReturnAutoIncrementValue) return null;
            using (DbCommand c = NewCommand("SELECT last_insert_rowid()", new Dictionary<string, object>(), ""))
                return c.ExecuteScalar();
        }

        /// <summary>
        /// Updates the table named by cmd.Sql; without FilterParams every row is updated, which
        /// only AllowUnqualifiedUpdates permits.
        /// </summary>
        public int ExecuteUpdate(UpdateCommandConfig cmd)
        {
            if (cmd.Params.Count == 0) return 0;
            if (cmd.FilterParams.Count == 0 && !AllowUnqualifiedUpdates)
                throw new InvalidOperationException("Update without conditions.");
            string sql = "UPDATE " + cmd.Sql + " SET " + string.Join(", ", cmd.Params.Keys.Select(k => k + " = @" + k).ToArray());
            if (cmd.FilterParams.Count > 0)
                sql += " WHERE " + Conditions(cmd.FilterParams.Keys, "f_");
            using (DbCommand c = NewCommand(sql, cmd.Params, ""))
            {
                foreach (KeyValuePair<string, object> kv in cmd.FilterParams)
                {
                    DbParameter p = c.CreateParameter();
                    p.ParameterName = "@f_" + kv.Key;
                    p.Value = kv.Value ?? DBNull.Value;
                    c.Parameters.Add(p);
                }
                return c.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes the rows of the table named by cmd.Sql that match its Params.
        /// </summary>
        public int ExecuteDelete(CommandConfig cmd)
        {
            string sql = "DELETE FROM " + cmd.Sql;
            if (cmd.Params.Count > 0)
                sql += " WHERE " + Conditions(cmd.Params.Keys, "");
            using (DbCommand c = NewCommand(sql, cmd.Params, ""))
                return c.ExecuteNonQuery();
        }
    }
}
