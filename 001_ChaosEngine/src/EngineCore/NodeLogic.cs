/*
 * Base for per-node behaviour: each instance records a type name and its owning GraphNode, and
 * subclasses override only the empty lifecycle hooks they need.
 */
namespace ChaosEngine.EngineCore
{
    public class NodeLogic
    {
        private string mType;
        private GraphNode mOwner;

        public string _TYPE { get { return mType; } private set { mType = value; } }
        public GraphNode Owner { get { return mOwner; } set { mOwner = value; } }

        /// <summary>
        /// The name given here cannot be changed afterward.
        /// </summary>
        public NodeLogic(string _type)
        {
            _TYPE = _type;
        }

        public virtual void OnCreate()  {   }
        public virtual void OnLogic()   {   }
        public virtual void OnPostPhysics()   {   }
        public virtual void OnPreDraw() {   }
        public virtual void OnDraw()    {   }
        public virtual void OnPostDraw()    {   }
        /// <summary>
        /// Returns false unless a subclass overrides it.
        /// </summary>
        public virtual bool ShouldQuit()    { return false; }
    }
}
