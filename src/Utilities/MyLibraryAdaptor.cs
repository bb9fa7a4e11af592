/*
 * Connects the in-memory DBCache to a SQL CE database file under the common application data
 * folder. The version given at construction picks both the file name and the database type. LoadDB
 * fills the cache from the file, callers read or change the cache, and SaveDB writes it back. The
 * name lookups and DeleteFunctions work only on the cached lists, so they see data only after
 * LoadDB or after direct changes to the cache.
 */
using System;
using System.IO;

using IRConfigurator.Data;
using IRDatabase;
using IRConfigurator.Properties;

namespace IRConfigurator.Utilities
{
    public class MyLibraryAdaptor
    {
        /// <summary>
        /// Working copy that every lookup, edit, load and save goes through.
        /// </summary>
        DBCache localDB;
        DBManager dbManager;
        IRMENU_VERSION version;

        public MyLibraryAdaptor(IRMENU_VERSION _version)
        {
            version = _version;
            localDB = new DBCache();
            dbManager = new DBManager(DBType.SqlCE);
        }

        private string ConnectionString
        {
            get { return @"Data Source=" + DatabaseLocation; }
        }

        private string DatabaseName
        {
            get
            {
                // GLOBAL and every later enum value share one database name. Earlier values use
                // the other name.
                if (version >= IRMENU_VERSION.GLOBAL)
                    return "MyProntoDatabase";
                else
                    return "MyDatabase";
            }
        }

        public string DatabaseLocation
        {
            get
            {              
                // The folder, name and .sdf extension together give the full file path that both
                // the connection string and DatabaseExists use.
                string location = CurrentLocation + string.Format(@"\{0}.sdf", DatabaseName);
                return location;
            }
        }

        public bool DatabaseExists
        {
            get
            {
                return System.IO.File.Exists(DatabaseLocation);
            }
        }

        private string CurrentLocation
        {
            get
            {
                string location = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // The folder name depends on the application variant setting, so each variant
                // keeps its own database.
                location += @"\PG Drives Technology\IR Configurator " + Settings.Default.ApplicationVariant;
                return location;
            }
        }

        public IRMENU_VERSION Version
        {
            get
            {
                return version;
            }
        }

        public DBCache LocalDB
        {
            get { return localDB; }
        }

        #region Public Functions

        public void CreateDatabase()
        {
            // CreateDirectory would also succeed on an existing folder. The check just skips that
            // call.
            if (!Directory.Exists(CurrentLocation))
            {
                Directory.CreateDirectory(CurrentLocation);
            }

            // Uses the same version test as DatabaseName, so the created type matches the chosen
            // file name.
            int dbType = version >= IRMENU_VERSION.GLOBAL ? 1 : 0;

            dbManager.CreateDB(CurrentLocation, DatabaseName, ConnectionString, dbType);
        }

        public void ClearDatabase()
        {
            // The cache is emptied first, so the save writes an empty set over the stored data.
            localDB.Clear();
            dbManager.SaveDB(ConnectionString, localDB);
        }

        public void LoadDB()
        {
            dbManager.LoadDB(ConnectionString, localDB);
        }

        public void SaveDB()
        {
            dbManager.SaveDB(ConnectionString, localDB);
        }
            
        #endregion

        public string GetBrandName(int brandID)
        {
            // Linear search that returns the first match, or null when no brand has that ID. The
            // type and model lookups below work the same way.
            foreach (Brand brand in localDB.BrandList)
            {
                if (brandID == brand.ID) return brand.Name;
            }
            return null;
        }
        public string GetTypeName(int typeID)
        {
            foreach (DeviceType type in localDB.TypeList)
            {
                if (typeID == type.ID) return type.Name;
            }
            return null;
        }
        public string GetModelName(int modelID)
        {
            foreach (DeviceModel model in localDB.ModelList)
            {
                if (modelID == model.ID) return model.Name;
            }
            return null;
        }
        public void DeleteFunctions(int _modelID)
        {
            int limit = localDB.FunctionList.Count;

            // Walking backwards means RemoveAt shifts only entries that have already been checked,
            // so no match is skipped. For example, with models 7, 7, 3, deleting model 7 removes
            // index 1, then index 0.
            for (int i = limit - 1; i >= 0; i--)
            {
                if (localDB.FunctionList[i].ModelID == _modelID)
                {
                    localDB.FunctionList.RemoveAt(i);
                }
            }
        }
    }
}
