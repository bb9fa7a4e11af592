using System;
using System.IO;
using System.Reflection;

namespace OmniDatabase
{
    public class IOHelper
    {
        public static String GetCurrentDirectory()
        {
            // CodeBase is a URI; its local path is the file's own path.
            String location = new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
            String Dir = System.IO.Path.GetDirectoryName(location);
            return Dir;
        }
        public static String GetCurrentDirectory(String filename)
        {
            String Dir = GetCurrentDirectory();
            return System.IO.Path.Combine(Dir, filename);
        }
    }
}
