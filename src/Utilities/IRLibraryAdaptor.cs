/*
 * Finds and loads the IR code database into an in-memory cache. The menu version given at
 * construction picks which .sdf file under the common application-data folder is used. LoadDB
 * builds a connection string from that path and has DBManager fill localDB, which LocalDB exposes.
 */
using System;
using System.Text;
using System.IO;

namespace IRConfigurator.Utilities
{
    public class IRLibraryAdaptor
    {
        private IRDatabase.DBCache localDB;
        private IRDatabase.DBManager dbManager;
        private Data.IRMENU_VERSION version;

        public IRLibraryAdaptor(Data.IRMENU_VERSION _version)
        {
            localDB = new IRDatabase.DBCache();
            // Uses the SqlCompact database type, which matches the .sdf files named in
            // DatabaseLocation.
            dbManager = new IRDatabase.DBManager(IRDatabase.DBType.SqlCompact);
            version = _version;
        }

        private string CurrentLocation
        {
            get
            {
                string executableLocation = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // The folder name ends with the ApplicationVariant setting, so each variant reads
                // from its own folder.
                executableLocation += @"\Sample Mobility Co\IR Configurator " + Properties.Settings.Default.ApplicationVariant;

                return executableLocation;
            }
        }


        public string DatabaseLocation
        {
            get
            {
                string path;
                // Compares by the enum's underlying values, so version 4 and every later version
                // use one file and earlier versions use the other.
                if (version >= Data.IRMENU_VERSION.IRMENU_VERSION_4)
                {
                    path = CurrentLocation + @"\ProntoIRDatabase.sdf";
                }
                else
                {
                    path = CurrentLocation + @"\OmniIRDatabase.sdf";
                }
                
                return path;
            }
        }

        public bool DatabaseExists
        {
            get
            {
                // Checks only that the file is present. It does not open or validate it.
                return File.Exists(DatabaseLocation);
            }
        }

        public IRDatabase.DBCache LocalDB
        {
            get { return localDB; }
        }
        

        public void LoadDB()
        {
            try
            {
                string connection = "Data Source=" + DatabaseLocation;
                dbManager.LoadDB(connection, localDB);

            }
            catch (Exception)
            {
                // Any failure is replaced by a localized message, and the original exception is
                // not passed on.
                throw new Exception(TextManager.GetString("ID_ERROR_LIBRARY_LOAD"));
            }
        }
        
        
        
    }
}
