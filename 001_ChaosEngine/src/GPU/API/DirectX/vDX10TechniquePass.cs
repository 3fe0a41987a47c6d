/*
 * Holds a SlimDX Direct3D 10 EffectPass behind the backend-neutral vTechniquePass type. Pass only
 * stores the assigned value and returns it.
 */
using SlimDX;
using SlimDX.Direct3D10;
using ChaosEngine.GPU.Core;

namespace ChaosEngine.GPU.API.DirectX
{
    public class vDX10TechniquePass : vTechniquePass
    {
        #region Members
        EffectPass m_pass;
        #endregion

        #region Properties
        public EffectPass Pass
        {
            get
            {
                return m_pass;
            }
            set
            {
                m_pass = value;
            }
        }
        #endregion
    }
}
