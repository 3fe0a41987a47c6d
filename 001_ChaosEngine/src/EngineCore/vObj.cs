using System;

namespace ChaosEngine.EngineCore
{
    /// <summary>
    /// An object with version information!
    /// </summary>
    public class vObj
    {
        private String author, copyright, version_str;
        private Int64 version_long;
        public String Author
        {
            get { return author; }
            set { author = value; }
        }
        public String Copyright
        {
            get { return copyright; }
            set { copyright = value; }
        }
        public String VersionString
        {
            get { return version_str; }
            set { version_str = value; }
        }
        public Int64 VersionLong
        {
            get { return version_long; }
            set { version_long = value; }
        }

        public vObj()
        {
            Author = "Sam Doe";
            Copyright = "(c)Sam Doe 2010";
            // The string and numeric versions are read separately from vVersion.Current, so each
            // instance takes whatever that reports when it is built.
            VersionString = vVersion.Current.VersionString;
            VersionLong = vVersion.Current.VersionLong;
        }
    }

    
}
