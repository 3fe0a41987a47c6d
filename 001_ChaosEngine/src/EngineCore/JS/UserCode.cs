/*
 * Reads C# source from a file address, compiles it with CS-Script, and creates instances of types
 * from the compiled assembly.
 */
using CSScriptLibrary;
using System.Reflection;
using System.IO;

namespace ChaosEngine.EngineCore.JS
{
    public class UserCode
    {
        public string Code { get; set; }
        public Assembly Asm;

        public UserCode(string addr)
        {
            addr = FSHelper.AddrToPath(addr);
            Code = File.ReadAllText(addr);
            Asm = CSScript.LoadCode(Code);
        }

        /// <summary>
        /// name is a type name resolved in the compiled assembly.
        /// </summary>
        public object CreateClass(string name)
        {
            return Asm.CreateObject(name);
        }
    }
}
