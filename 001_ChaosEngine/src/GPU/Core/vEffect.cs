/*
 * Empty base for backend effects such as vDX11Effect.
 */
namespace ChaosEngine.GPU.Core
{
    public abstract class vEffect
    {
    }
}
