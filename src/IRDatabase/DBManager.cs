/*
 * Moves a library between a SQLite file and a DBCache. CreateDB writes the schema and a single
 * Library row holding the version and type number. LoadDB clears the cache and refills it table by
 * table, then attaches each IR code to a function it has already read. SaveDB deletes every row
 * except the Library row and rewrites them all from the cache inside one transaction. Each
 * connection string has its backslashes turned into the system separator before it is opened.
 */
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace IRDatabase
{
    /// <summary>
    /// The two database kinds the libraries were made with: the shipped code library
    /// (SqlCompact) and the personal library (SqlCE). Both are kept as SQLite files here.
    /// </summary>
    public enum DBType
    {
        SqlCompact,
        SqlCE
    }

    /// <summary>
    /// Moves a library between its .sdf file and a DBCache. The .sdf files are SQLite databases.
    /// </summary>
    public class DBManager
    {
        /// <summary>
        /// IRCodes is keyed on (FunctionID, Toggle), so a function holds at most one row per toggle
        /// value. SaveDB writes 0 for the main code and 1 for the toggle code, and LoadDB treats
        /// any nonzero Toggle as the toggle code.
        /// </summary>
        private const string SCHEMA =
            "CREATE TABLE Library (Version INTEGER NOT NULL, DBType INTEGER NOT NULL);" +
            "CREATE TABLE Brands (ID INTEGER PRIMARY KEY, Name TEXT NOT NULL);" +
            "CREATE TABLE Types (ID INTEGER PRIMARY KEY, Name TEXT NOT NULL);" +
            "CREATE TABLE Models (ID INTEGER PRIMARY KEY, BrandID INTEGER NOT NULL, TypeID INTEGER NOT NULL, Name TEXT NOT NULL);" +
            "CREATE TABLE Functions (ID INTEGER PRIMARY KEY, ModelID INTEGER NOT NULL, Name TEXT NOT NULL);" +
            "CREATE TABLE IRCodes (FunctionID INTEGER NOT NULL, Toggle INTEGER NOT NULL, Data BLOB NOT NULL, PRIMARY KEY (FunctionID, Toggle));";

        /// <summary>
        /// This number goes into the Library row of every library CreateDB makes, and LoadDB reads
        /// it back into DBCache.Version.
        /// </summary>
        private const int NEW_LIBRARY_VERSION = 1;

        public DBManager(DBType _dbType)
        {
        }

        /// <summary>
        /// The program builds paths with backslashes; SQLite needs this system's separator.
        /// </summary>
        private static SqliteConnection Open(string connection)
        {
            // Replace acts on the whole connection string, not only the path. For example, "Data
            // Source=libs\my.sdf" becomes "Data Source=libs/my.sdf" where the separator is '/'.
            SqliteConnection conn = new SqliteConnection(connection.Replace('\\', Path.DirectorySeparatorChar));
            conn.Open();
            return conn;
        }

        /// <summary>
        /// The command is only built here, and the caller chooses how to execute it.
        /// </summary>
        private static SqliteCommand Command(SqliteConnection conn, string sql)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            return cmd;
        }

        /// <summary>
        /// Creates an empty library in folder\name.sdf that records its version and database type.
        /// </summary>
        public void CreateDB(string folder, string name, string connection, int type)
        {
            using (SqliteConnection conn = Open(connection))
            {
                // The schema runs as one multi-statement command. If the file already has any of
                // these tables, the CREATE TABLE statements throw, so the Library row is not
                // inserted.
                Command(conn, SCHEMA).ExecuteNonQuery();
                SqliteCommand cmd = Command(conn, "INSERT INTO Library (Version, DBType) VALUES (@version, @type)");
                cmd.Parameters.AddWithValue("@version", NEW_LIBRARY_VERSION);
                cmd.Parameters.AddWithValue("@type", type);
                cmd.ExecuteNonQuery();
            }
        }

        public void LoadDB(string connection, DBCache cache)
        {
            cache.Clear();
            using (SqliteConnection conn = Open(connection))
            {
                // ExecuteScalar returns null when the Library table has no row, and
                // Convert.ToInt32(null) then gives 0.
                cache.Version = Convert.ToInt32(Command(conn, "SELECT Version FROM Library").ExecuteScalar());

                using (SqliteDataReader reader = Command(conn, "SELECT ID, Name FROM Brands").ExecuteReader())
                    while (reader.Read())
                        cache.BrandList.Add(new Brand { ID = reader.GetInt32(0), Name = reader.GetString(1) });

                using (SqliteDataReader reader = Command(conn, "SELECT ID, Name FROM Types").ExecuteReader())
                    while (reader.Read())
                        cache.TypeList.Add(new DeviceType { ID = reader.GetInt32(0), Name = reader.GetString(1) });

                // Models are read in name order, so GetModels and the list views show them
                // alphabetically.
                using (SqliteDataReader reader = Command(conn, "SELECT ID, BrandID, TypeID, Name FROM Models ORDER BY Name").ExecuteReader())
                    while (reader.Read())
                        cache.ModelList.Add(new DeviceModel { ID = reader.GetInt32(0), BrandID = reader.GetInt32(1), TypeID = reader.GetInt32(2), Name = reader.GetString(3) });

                using (SqliteDataReader reader = Command(conn, "SELECT ID, ModelID, Name FROM Functions ORDER BY ID").ExecuteReader())
                    while (reader.Read())
                        cache.FunctionList.Add(new Function { ID = reader.GetInt32(0), ModelID = reader.GetInt32(1), Name = reader.GetString(2) });

                // Codes are read last because each one is matched to a function that is already in
                // the cache. A code whose FunctionID has no function is skipped.
                using (SqliteDataReader reader = Command(conn, "SELECT FunctionID, Toggle, Data FROM IRCodes").ExecuteReader())
                    while (reader.Read())
                    {
                        int functionID = reader.GetInt32(0);
                        Function function = cache.FunctionList.Find(f => f.ID == functionID);
                        if (function == null)
                            continue;
                        // A Toggle of 0 marks the main code, and any other value marks the toggle
                        // code.
                        IRCode code = new IRCode((byte[])reader.GetValue(2));
                        if (reader.GetInt32(1) == 0)
                            function.Code = code;
                        else
                            function.ToggleCode = code;
                    }
            }
        }

        /// <summary>
        /// Replaces the library's brands, types, models, functions and codes with the cache's.
        /// </summary>
        public void SaveDB(string connection, DBCache cache)
        {
            // If any statement throws before Commit, the transaction is disposed uncommitted and
            // rolled back, so the file keeps its previous contents.
            using (SqliteConnection conn = Open(connection))
            using (SqliteTransaction transaction = conn.BeginTransaction())
            {
                // Rows are deleted children first. The Library row is left alone, so the version
                // and type survive every save.
                Command(conn, "DELETE FROM IRCodes; DELETE FROM Functions; DELETE FROM Models; DELETE FROM Types; DELETE FROM Brands;").ExecuteNonQuery();

                foreach (Brand brand in cache.BrandList)
                    Insert(conn, "INSERT INTO Brands (ID, Name) VALUES (@0, @1)", brand.ID, brand.Name);
                foreach (DeviceType type in cache.TypeList)
                    Insert(conn, "INSERT INTO Types (ID, Name) VALUES (@0, @1)", type.ID, type.Name);
                foreach (DeviceModel model in cache.ModelList)
                    Insert(conn, "INSERT INTO Models (ID, BrandID, TypeID, Name) VALUES (@0, @1, @2, @3)", model.ID, model.BrandID, model.TypeID, model.Name);
                foreach (Function function in cache.FunctionList)
                {
                    Insert(conn, "INSERT INTO Functions (ID, ModelID, Name) VALUES (@0, @1, @2)", function.ID, function.ModelID, function.Name);
                    // A null Code or ToggleCode writes no row, which LoadDB reads back as null.
                    if (function.Code != null)
                        Insert(conn, "INSERT INTO IRCodes (FunctionID, Toggle, Data) VALUES (@0, 0, @1)", function.ID, function.Code.Data);
                    if (function.ToggleCode != null)
                        Insert(conn, "INSERT INTO IRCodes (FunctionID, Toggle, Data) VALUES (@0, 1, @1)", function.ID, function.ToggleCode.Data);
                }
                transaction.Commit();
            }
        }

        private static void Insert(SqliteConnection conn, string sql, params object[] values)
        {
            SqliteCommand cmd = Command(conn, sql);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@" + i, values[i]);
            cmd.ExecuteNonQuery();
        }
    }
}
