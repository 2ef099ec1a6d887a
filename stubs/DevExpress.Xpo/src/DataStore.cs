// Stand-in for DevExpress.Xpo.DB (IDataStore, AutoCreateOption, SQLiteConnectionProvider, DBTable) and for the
// data layer (IDataLayer, SimpleDataLayer, XpoDefault): each persistent class lives in a SQLite table
// of its own, reached through System.Data.SQLite; every value goes in as a parameter.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo.DB
{
    /// <summary>A table of the store: the one a persistent class is kept in.</summary>
    public class DBTable
    {
        /// <summary>
        /// Carries only the table name, unlike the DBTable of XPO, which also holds the columns,
        /// primary key, indexes and foreign keys.
        /// </summary>
        public DBTable(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public enum AutoCreateOption { DatabaseAndSchema, SchemaOnly, None, SchemaAlreadyExists }

    public interface IDataStore
    {
        AutoCreateOption AutoCreateOption { get; }
    }

    public class SQLiteConnectionProvider : IDataStore, IDisposable
    {
        readonly SQLiteConnection connection;
        readonly HashSet<Type> checkedTables = new HashSet<Type>();
        SQLiteTransaction transaction;

        public SQLiteConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption)
        {
            this.connection = (SQLiteConnection)connection;
            AutoCreateOption = autoCreateOption;
            if (this.connection.State != ConnectionState.Open) this.connection.Open();
        }

        public AutoCreateOption AutoCreateOption { get; private set; }
        public IDbConnection Connection { get { return connection; } }

        public static string GetConnectionString(string database)
        {
            return "XpoProvider=SQLite;Data Source=" + database;
        }

        public static IDbConnection CreateConnection(string connectionString)
        {
            var parts = connectionString.Split(';').Where(p => !p.Trim().StartsWith("XpoProvider", StringComparison.OrdinalIgnoreCase));
            return new SQLiteConnection(string.Join(";", parts));
        }

        public void Dispose() { connection.Dispose(); }

        internal static string Quote(string name) { return "\"" + name.Replace("\"", "\"\"") + "\""; }

        static string ColumnType(XPMemberInfo m)
        {
            Type t = Nullable.GetUnderlyingType(m.StorageType) ?? m.StorageType;
            if (typeof(PersistentBase).IsAssignableFrom(t)) return ColumnType(m.ReferenceType.KeyProperty);
            if (t == typeof(string) || t == typeof(Guid)) return "TEXT";
            if (t == typeof(double) || t == typeof(float) || t == typeof(decimal)) return "REAL";
            if (t == typeof(byte[])) return "BLOB";
            return "INTEGER";
        }

        /// <summary>Creates the class's table, its missing columns and its indexes (when the option lets it).</summary>
        internal void EnsureTable(XPClassInfo ci)
        {
            lock (checkedTables)
            {
                if (checkedTables.Contains(ci.ClassType)) return;
                // With None or SchemaAlreadyExists nothing is checked or created here, so a
                // missing table or column shows up only as a SQLite error from the next statement.
                // XPO instead throws SchemaCorrectionNeededException when the option is None and
                // the schema needs changes.
                if (AutoCreateOption == AutoCreateOption.DatabaseAndSchema || AutoCreateOption == AutoCreateOption.SchemaOnly)
                {
                    var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    using (var cmd = Command("PRAGMA table_info(" + Quote(ci.TableName) + ")"))
                    using (var r = cmd.ExecuteReader())
                        while (r.Read()) existing.Add(r.GetString(1));
                    var key = ci.KeyProperty;
                    if (existing.Count == 0)
                    {
                        string keyDef = Quote(key.Name) + " " + ColumnType(key) + " PRIMARY KEY" + (key.IsAutoGenerate && ColumnType(key) == "INTEGER" ? " AUTOINCREMENT" : "");
                        Execute("CREATE TABLE " + Quote(ci.TableName) + " (" + keyDef + ")");
                        existing.Add(key.Name);
                    }
                    // No OptimisticLockField column is ever added, unlike XPO, which adds one for
                    // classes that use optimistic locking, the default for XPObject and
                    // XPCustomObject.
                    foreach (var m in ci.PersistentProperties.Where(p => !existing.Contains(p.Name)))
                        Execute("ALTER TABLE " + Quote(ci.TableName) + " ADD COLUMN " + Quote(m.Name) + " " + ColumnType(m));
                    if (ci.DeferredDeletion && !existing.Contains("GCRecord"))
                        Execute("ALTER TABLE " + Quote(ci.TableName) + " ADD COLUMN \"GCRecord\" INTEGER");
                    foreach (var m in ci.PersistentProperties.Where(p => p.Indexed != null || p.ReferenceType != null))
                        Execute(string.Format("CREATE {0}INDEX IF NOT EXISTS {1} ON {2} ({3})", m.Indexed != null && m.Indexed.Unique ? "UNIQUE " : "",
                            Quote("i" + m.Name + "_" + ci.TableName), Quote(ci.TableName), Quote(m.Name)));
                }
                checkedTables.Add(ci.ClassType);
            }
        }

        internal SQLiteCommand Command(string sql, params object[] values)
        {
            var cmd = new SQLiteCommand(sql, connection, transaction);
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            return cmd;
        }

        internal int Execute(string sql, params object[] values)
        {
            using (var cmd = Command(sql, values)) return cmd.ExecuteNonQuery();
        }

        internal long LastInsertId() { return connection.LastInsertRowId; }

        internal void BeginTransaction() { if (transaction == null) transaction = connection.BeginTransaction(); }
        internal void CommitTransaction() { if (transaction != null) { transaction.Commit(); transaction.Dispose(); transaction = null; } }
        internal void RollbackTransaction() { if (transaction != null) { transaction.Rollback(); transaction.Dispose(); transaction = null; } }

        /// <summary>Rows of one class as column name to value maps (deleted rows left out).</summary>
        internal List<Dictionary<string, object>> Select(XPClassInfo ci, string keyColumn, object keyValue)
        {
            EnsureTable(ci);
            string sql = "SELECT * FROM " + Quote(ci.TableName);
            var where = new List<string>();
            if (ci.DeferredDeletion) where.Add("\"GCRecord\" IS NULL");
            if (keyColumn != null) where.Add(Quote(keyColumn) + " = @p0");
            if (where.Count > 0) sql += " WHERE " + string.Join(" AND ", where);
            var rows = new List<Dictionary<string, object>>();
            using (var cmd = keyColumn != null ? Command(sql, keyValue) : Command(sql))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                    rows.Add(row);
                }
            return rows;
        }
    }
}

namespace DevExpress.Xpo
{
    public interface IDataLayer : IDisposable
    {
        IDbConnection Connection { get; }
        XPDictionary Dictionary { get; }
    }

    public class SimpleDataLayer : IDataLayer
    {
        public SimpleDataLayer(IDataStore provider) : this(new ReflectionDictionary(), provider) { }
        public SimpleDataLayer(XPDictionary dictionary, IDataStore provider)
        {
            Dictionary = dictionary;
            Provider = (SQLiteConnectionProvider)provider;
        }

        public XPDictionary Dictionary { get; private set; }
        internal SQLiteConnectionProvider Provider { get; private set; }
        public IDbConnection Connection { get { return Provider.Connection; } }
        public void Dispose() { Provider.Dispose(); }
    }

    public static class XpoDefault
    {
        static Session session;

        public static IDataLayer DataLayer { get; set; }

        /// <summary>The session objects made without one are bound to; built on DataLayer when first asked for.</summary>
        public static Session Session
        {
            get { return session ?? (session = new Session(DataLayer)); }
            set { session = value; }
        }

        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption)
        {
            return new SQLiteConnectionProvider(SQLiteConnectionProvider.CreateConnection(connectionString), autoCreateOption);
        }

        public static IDataLayer GetDataLayer(string connectionString, AutoCreateOption autoCreateOption)
        {
            return new SimpleDataLayer(GetConnectionProvider(connectionString, autoCreateOption));
        }
    }
}
