/*
 * Holds one node's rotation, position and scale and composes them into a matrix on each read of
 * WorldTransform. The constructor starts at identity rotation, zero position and unit scale, so a
 * fresh node's WorldTransform is the identity. Rotate, Turn and SetPos change only the local
 * fields, return the node itself for chaining, and throw NotImplementedException for
 * TransformSpace.World.
 */
using System;
using SlimDX;

namespace ChaosEngine.EngineCore.Graph
{
    public class TransformNode : GraphNode
    {
        /// <summary>
        /// Backing field for Rotation, a full matrix, so Turn can keep multiplying rotations into
        /// it.
        /// </summary>
        private Matrix _rot;

        public Matrix Rotation
        {
            get { return _rot; }
            set { _rot = value; }
        }

        private Vector3 _pos;

        public Vector3 Position
        {
            get { return _pos; }
            set { _pos = value; }
        }

        private Vector3 _scale;

        public Vector3 Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        // ------------------------------------------------------
        // Result
        public Matrix WorldTransform
        {
            get
            {
                // SlimDX multiplies row vectors on the left, so scale applies first, then
                // translation, then rotation, and the position is rotated about the origin too.
                // With Rotation left at identity, this is simply scale followed by a move to
                // Position.
                return Matrix.Scaling(Scale) * Matrix.Translation(Position) * Rotation;
            }
        }

        public Vector3 WorldPosition
        {
            get {
                // With row-vector matrices the translation sits in the fourth row. For example,
                // unit scale, Position (2,0,0) and identity rotation give row (2,0,0,1), so the
                // result is (2,0,0). A non-identity Rotation turns that position as well.
                Vector4 p = WorldTransform.get_Rows(3);
                return new Vector3(p.X, p.Y, p.Z);
            }
        }

        // ------------------------------------------------------
        // Constructors
        public TransformNode(string name, TransformNode parent)
            : base(name, parent)
        {
            // Default Transform
            Rotation = Matrix.Identity;
            Position = Vector3.Zero;
            Scale = new Vector3(1, 1, 1);
        }

        // Hard set transform in local space
        public TransformNode Rotate(Vector3 rot, TransformSpace space)
        {
            switch (space)
            {
                case TransformSpace.Local:
                    // Replaces the whole rotation: X is passed as yaw, Y as pitch and Z as roll.
                    // Any earlier Turn calls are discarded.
                    Rotation = Matrix.RotationYawPitchRoll(rot.X, rot.Y, rot.Z);
                    break;
                case TransformSpace.World:
                    throw new NotImplementedException("World Rotation Not Yet Implemented.");
            }
            
            return this;
        }

        // Multiple Set Transform
        public TransformNode Turn(Vector3 rot, TransformSpace space)
        {
            switch (space)
            {
                case TransformSpace.Local:
                    // Post-multiplying means the new yaw, pitch and roll are applied after the
                    // rotation already stored, so the turns build up over repeated calls.
                    Rotation *= Matrix.RotationYawPitchRoll(rot.X, rot.Y, rot.Z);
                    break;
                case TransformSpace.World:
                    throw new NotImplementedException("World Rotation Not Yet Implemented.");
            }
            
            return this;
        }

        // Hard Set Position
        public TransformNode SetPos(Vector3 pos, TransformSpace space)
        {
            switch (space)
            {
                case TransformSpace.Local:
                    // Overwrites Position outright; scale and rotation are untouched.
                    Position = pos;
                    break;
                case TransformSpace.World:
                    throw new NotImplementedException("World Positioning Not Yet Implemented.");
            }
            
            return this;
        }
    }
}
