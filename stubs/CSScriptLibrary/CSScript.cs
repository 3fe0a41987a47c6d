// Stand-in for CS-Script's CSScriptLibrary: hands the source on to the framework's CodeDom C#
// compiler.
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;

namespace CSScriptLibrary
{
    public static class CSScript
    {
        /// <summary>
        /// Compiles the source in memory against every assembly already loaded; source that does
        /// not compile throws with the compiler's messages.
        /// </summary>
        public static Assembly LoadCode(string code)
        {
            CompilerParameters parameters = new CompilerParameters { GenerateInMemory = true };
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
                if (!loaded.IsDynamic && loaded.Location != "")
                    parameters.ReferencedAssemblies.Add(loaded.Location);

            using (CSharpCodeProvider compiler = new CSharpCodeProvider())
            {
                CompilerResults results = compiler.CompileAssemblyFromSource(parameters, code);
                if (results.Errors.HasErrors)
                    throw new ApplicationException(string.Join(Environment.NewLine,
                        results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning)));
                return results.CompiledAssembly;
            }
        }

        /// <summary>
        /// Creates an instance of the named class, or of the first public class for "*".
        /// </summary>
        public static object CreateObject(this Assembly assembly, string name)
        {
            Type type = name == "*"
                ? assembly.GetExportedTypes().First(t => t.IsClass)
                : assembly.GetType(name, true);
            return Activator.CreateInstance(type);
        }
    }
}
