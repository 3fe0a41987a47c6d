/*
 * Empty base for backend passes such as vDX10TechniquePass.
 */
namespace ChaosEngine.GPU.Core
{
    public abstract class vTechniquePass
    {
    }
}
