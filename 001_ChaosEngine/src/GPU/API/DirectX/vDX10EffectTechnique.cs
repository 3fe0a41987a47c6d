/*
 * Holds a SlimDX Direct3D 10 EffectTechnique behind the backend-neutral vEffectTechnique type.
 * Tech only stores the assigned value and returns it.
 */
using ChaosEngine.GPU.Core;
using SlimDX.Direct3D10;

namespace ChaosEngine.GPU.API.DirectX
{
    public class vDX10EffectTechnique : vEffectTechnique
    {
        #region Members
        EffectTechnique m_tech;
        #endregion

        #region Properties
        public EffectTechnique Tech
        {
            get
            {
                return m_tech;
            }
            set
            {
                m_tech = value;
            }
        }
        #endregion
    }
}
