// Stand-in for SlimDX.D3DCompiler: "compiling" keeps the effect's source text.
using System.IO;

namespace SlimDX.D3DCompiler
{
    public class ShaderBytecode : ComObject
    {
        private ShaderBytecode(string source) { Source = source; }

        public string Source { get; private set; }

        /// <summary>
        /// Reads the source; a missing file throws FileNotFoundException.
        /// </summary>
        public static ShaderBytecode CompileFromFile(string fileName, string profile, ShaderFlags shaderFlags, EffectFlags effectFlags)
        {
            return new ShaderBytecode(File.ReadAllText(fileName));
        }
    }
}
