// Stand-in for the Jet engine behind ADOX.Catalog and System.Data.OleDb, which Form1 uses to
// write one Access database (.MDB) per unit code. There is no COM under Mono and Mono's OleDb is
// not implemented, so each database is an SQLite file (Mono.Data.Sqlite) at the Data Source path.
// Only the members that Form1 calls.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace ADOX
{
    public class Catalog
    {
        /// <summary>
        /// Makes the database file that Data Source names, and fails when it exists, as Jet does.
        /// </summary>
        public void Create(string connectionString)
        {
            string file = System.Data.OleDb.OleDbConnection.DataSource(connectionString);
            if (File.Exists(file))
            {
                throw new IOException("Database already exists: " + file);
            }
            SqliteConnection.CreateFile(file);
        }
    }
}

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        private string file;
        internal SqliteConnection sqlite;

        public OleDbConnection(string connectionString)
        {
            file = DataSource(connectionString);
        }

        /// <summary>
        /// The Data Source of a Jet connection string, with its backslashes made this system's.
        /// </summary>
        internal static string DataSource(string connectionString)
        {
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            b.ConnectionString = connectionString;
            return ((string)b["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
        }

        public void Open()
        {
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("Could not find file '" + file + "'.", file);
            }
            sqlite = new SqliteConnection("Data Source=" + file);
            sqlite.Open();
        }

        public void Close()
        {
            sqlite.Close();
        }

        public void Dispose()
        {
            sqlite.Dispose();
        }
    }

    public class OleDbParameterCollection
    {
        internal List<object> values = new List<object>();

        /// <summary>
        /// Jet binds parameters by position; the name is not used.
        /// </summary>
        public void AddWithValue(string parameterName, object value)
        {
            values.Add(value);
        }
    }

    public class OleDbCommand
    {
        public OleDbConnection Connection;
        public string CommandText;
        public OleDbParameterCollection Parameters = new OleDbParameterCollection();

        /// <summary>
        /// Runs the SQL. In an INSERT, each item of the VALUES list (@Area, [@H#AM] or a bare
        /// name such as Smucode) is a placeholder, bound to the parameters in their order.
        /// </summary>
        public int ExecuteNonQuery()
        {
            SqliteCommand cmd = Connection.sqlite.CreateCommand();
            string sql = CommandText;
            Match m = Regex.Match(sql, @"^(\s*INSERT\s.*\sVALUES\s*)\((.*)\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (m.Success)
            {
                int n = m.Groups[2].Value.Split(',').Length;
                if (Parameters.values.Count < n)
                {
                    throw new InvalidOperationException("No value given for one or more required parameters.");
                }
                sql = m.Groups[1].Value + "(" + String.Join(",", Enumerable.Repeat("?", n)) + ")";
                for (int i = 0; i < n; i++)
                {
                    cmd.Parameters.Add(new SqliteParameter { Value = Parameters.values[i] });
                }
            }
            cmd.CommandText = sql;
            try
            {
                return cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Dispose();
            }
        }

        public void Dispose()
        {
        }
    }
}
