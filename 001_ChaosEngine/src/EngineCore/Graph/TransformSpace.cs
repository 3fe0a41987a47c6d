/*
 * Two-value enum naming world or local coordinate space.
 */
using SlimDX;

namespace ChaosEngine.EngineCore.Graph
{
    public enum TransformSpace
    {
        World,
        Local
    }
}
