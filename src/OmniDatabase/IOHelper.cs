using System;
using System.IO;
using System.Reflection;

namespace OmniDatabase
{
    public class IOHelper
    {
        public static String GetCurrentDirectory()
        {
            // CodeBase is a URI, so the returned directory keeps its URI form rather than a plain
            // file path.
            String location = Assembly.GetExecutingAssembly().GetName().CodeBase;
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
