/*
 * Exposes the engine's version as a display string and a numeric value.
 */
namespace ChaosEngine.EngineCore
{
    public static class vVersion
    {
        public static class Current
        {
            public static string VersionString = "Vivid3D 2.0 V0.01";
            public static long VersionLong = 1;
        }
    }
}
