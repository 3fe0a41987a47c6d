using System;

namespace ChaosEngine.EngineCore
{
    public static class FSHelper
    {
        //replace special characters with legal filesystem characters... really hacky
        public static string AddrToPath(string fsPath)
        {
            // Order matters: "-" goes first so the "/" it makes is kept, and ">>" before ">" so a
            // class package is not read as two classes.
            fsPath = fsPath.Replace("-", "/"); //path seperator, thus cannot contain -
            // "A=" must be replaced before the bare "=", or it would become "Apackage.".
            fsPath = fsPath.Replace("A=", "app.");        //app
            fsPath = fsPath.Replace(":", "drive.");        //top of the root tree
            fsPath = fsPath.Replace("=", "package.");    //package
            fsPath = fsPath.Replace(">>", "classpack.");     //class package
            fsPath = fsPath.Replace(">", "class.");     //class
            return fsPath;
        }
    }
}
