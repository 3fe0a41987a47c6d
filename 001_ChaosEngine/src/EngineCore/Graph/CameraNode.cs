/*
 * Camera node whose world transform is its inherited world matrix, inverted.
 */
using SlimDX;

namespace ChaosEngine.EngineCore.Graph
{
    public class CameraNode : TransformNode
    {       
        /// <summary>
        /// This hides the base property rather than overriding it, so base-typed references still
        /// get the uninverted matrix.
        /// </summary>
        public new Matrix WorldTransform { 
            get {
                return Matrix.Invert(base.WorldTransform);
            }
        }

        public CameraNode(string name, TransformNode parent)
            : base(name, parent)
        {
        }
    }
}
