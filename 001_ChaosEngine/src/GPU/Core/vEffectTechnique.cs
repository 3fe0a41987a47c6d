/*
 * Empty base for backend techniques such as vDX10EffectTechnique.
 */
namespace ChaosEngine.GPU.Core
{
    public abstract class vEffectTechnique
    {
    }
}
