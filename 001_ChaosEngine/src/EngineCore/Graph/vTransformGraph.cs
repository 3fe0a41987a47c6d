/*
 * Builds a scene hierarchy of named nodes, each holding its own rotation matrix, position and
 * scale. vTransformGraph makes a parentless vTransformNode as its root, and other nodes attach to
 * a parent through the base constructor. Rotate, Turn and SetPos change local state and return the
 * node so calls can chain; their world-space case throws. vCameraNode keeps the same state but
 * exposes the inverse of the composed matrix.
 */
using System;

using SlimDX;

namespace ChaosEngine.EngineCore.Graph
{
    public class vTransformGraph : vGraph
    {
        public vTransformGraph(String name) : base(name) { }

        public override vGraphNode CreateRoot()
        {
            return new vTransformNode(Name + "_root", null);
        }
    }

    public class vTransformNode : vGraphNode
    {
        private Matrix _Rotation;
        private Vector3 _Position;
        private Vector3 _Scale;

        public Matrix Rotation { get { return _Rotation; } set { _Rotation = value; } }
        public Vector3 Position { get { return _Position; } set { _Position = value; } }
        public Vector3 Scale { get { return _Scale; } set { _Scale = value; } }
        /// <summary>
        /// Composes from this node's own state only, with no parent transform. SlimDX multiplies
        /// row vectors on the left, so a point is scaled, then translated, then rotated about the
        /// origin.
        /// </summary>
        public Matrix WorldTransform { get { return Matrix.Scaling(Scale) * Matrix.Translation(Position) * Rotation; } }
        public Vector3 WorldPosition
        {
            get
            {
                // Row 3 of the composed matrix is Position multiplied by Rotation, with scale
                // playing no part, so after a 90-degree yaw a position of (1,0,0) reads back as
                // roughly (0,0,-1).
                var pVec = WorldTransform.get_Rows(3);
                return new Vector3(pVec.X, pVec.Y, pVec.Z);
            }
        }

        public vTransformNode(String name, vTransformNode parent) : base(name, parent) 
        {
            Rotation = Matrix.Identity;
            Position = Vector3.Zero;
            Scale = new Vector3(1.0F, 1.0F, 1.0F);
        }

        public vTransformNode Rotate(Vector3 rot, TransformSpace space)
        {
            switch (space)
            {
                case TransformSpace.Local:
                    // Replaces any earlier rotation; the components are passed as yaw, pitch and
                    // roll in that order, so rot.X turns about the Y axis.
                    Rotation = Matrix.RotationYawPitchRoll(rot.X, rot.Y, rot.Z);
                    break;
                case TransformSpace.World:
                    throw new NotImplementedException("World Rotation Not Yet Implemented.");
            }
            return this;
        }
        public vTransformNode Turn(Vector3 rot, TransformSpace space)
        {
            switch (space)
            {
                case TransformSpace.Local:
                    // Post-multiplies, so the new rotation is applied after the accumulated one
                    // instead of replacing it.
                    Rotation *= Matrix.RotationYawPitchRoll(rot.X, rot.Y, rot.Z);
                    break;
                case TransformSpace.World:
                    throw new NotImplementedException("World Rotation Not Yet Implemented.");
            }
            return this;
        }
        public vTransformNode SetPos(Vector3 pos, TransformSpace space)
        {
            switch (space)
            {
                case TransformSpace.Local:
                    Position = pos;
                    break;
                case TransformSpace.World:
                    throw new NotImplementedException("World Positioning Not Yet Implemented.");
            }
            return this;
        }
    }

    public class vCameraNode : vTransformNode
    {
        /// <summary>
        /// Hides rather than overrides, so callers holding a vTransformNode reference, and the
        /// inherited WorldPosition, still see the uninverted matrix.
        /// </summary>
        public new Matrix WorldTransform { get { return Matrix.Invert(base.WorldTransform); } }

        public vCameraNode(String name, vTransformNode parent) : base(name, parent) { }
    }
}
