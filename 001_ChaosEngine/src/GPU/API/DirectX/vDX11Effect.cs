/*
 * Wraps a compiled SlimDX Direct3D 11 Effect behind vEffect. GCDX11 creates it in EffectFromFile
 * and casts back to it to reach FX.
 */
using ChaosEngine.GPU.Core;
using SlimDX;
using SlimDX.Direct3D10;
using Effect = SlimDX.Direct3D11.Effect;
using Effect10 = SlimDX.Direct3D10.Effect;
namespace ChaosEngine.GPU.API.DirectX
{
    public class vDX11Effect : vEffect
    {
        #region Members
        Effect m_effect;
        #endregion

        #region Properties
        public Effect FX
        {
            get
            {
                return m_effect;
            }
            set
            {
                m_effect = value;
            }
        }
        #endregion
    }

}
