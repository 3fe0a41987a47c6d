/*
 * Tests the node graphs: graphs registered by name and chosen as current, lifecycle passes walked
 * down the tree, nodes gathered by logic type, transform order, and the older v-prefixed graphs.
 * Each test begins with Backend.ResetRegistries because graph names must be unique and
 * registrations would otherwise carry over between tests. Probe writes every callback it receives
 * into a shared list, so call order can be asserted as a sequence of strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ChaosEngine.EngineCore;
using ChaosEngine.EngineCore.Graph;
using ChaosEngine.EngineCore.Graph.Logics;
using SlimDX;
using Xunit;

namespace ChaosEngine.Tests
{
    public class GraphTests
    {
        /// <summary>
        /// Adds "&lt;type&gt;.&lt;callback&gt;" to the shared log on every callback, so one list
        /// records the order of calls across all nodes.
        /// </summary>
        class Probe : NodeLogic
        {
            readonly List<string> log;
            /// <summary>
            /// The fixed answer ShouldQuit gives, which lets a test set which logic stops the quit
            /// walk.
            /// </summary>
            readonly bool quit;

            public Probe(string type, List<string> log, bool quit = false) : base(type)
            {
                this.log = log;
                this.quit = quit;
            }

            public override void OnCreate() { log.Add(_TYPE + ".Create"); }
            public override void OnLogic() { log.Add(_TYPE + ".Logic"); }
            public override void OnPostPhysics() { log.Add(_TYPE + ".PostPhysics"); }
            public override void OnPreDraw() { log.Add(_TYPE + ".PreDraw"); }
            public override void OnDraw() { log.Add(_TYPE + ".Draw"); }
            public override void OnPostDraw() { log.Add(_TYPE + ".PostDraw"); }
            /// <summary>
            /// Logs before returning, so the log also shows the logic that answered true.
            /// </summary>
            public override bool ShouldQuit() { log.Add(_TYPE + ".Quit"); return quit; }
        }

        [Fact]
        public void GraphsRegisterAndRunEachPassParentFirst()
        {
            Backend.ResetRegistries();
            TransformGraph level = new TransformGraph("level");
            // A graph's root takes the graph's name plus "_root".
            Assert.Equal("level_root", level.Root.Name);
            Assert.Same(level, NodeGraph.Current.GetGraph("level"));
            Assert.Throws<ArgumentException>(() => new TransformGraph("level"));
            TransformGraph menu = new TransformGraph("menu");
            // Setting level and then menu shows that the last SetCurrent call decides which graph
            // is current.
            NodeGraph.Current.SetCurrent(level);
            NodeGraph.Current.SetCurrent(menu);
            Assert.Same(menu, NodeGraph.Current.GetCurrent());

            List<string> log = new List<string>();
            TransformNode root = (TransformNode)level.Root;
            // The tree is root -> a (A) -> b (B, B2), plus root -> c (C).
            TransformNode a = Factory.Node.FromLogic("a", root, new Probe("A", log));
            TransformNode b = Factory.Node.Transform(a, "b");
            b.AddLogic(new Probe("B", log, quit: true));
            b.AddLogic(new Probe("B2", log));
            Factory.Node.FromLogic("c", root, new Probe("C", log));
            Assert.Same(b, a.Nodes["b"]);
            Assert.Same(a, b.Parent);
            Assert.Same(b, b.GetLogic("B").Owner);
            // Logic types must be unique on a node, and child names must be unique under a parent.
            Assert.Throws<ArgumentException>(() => b.AddLogic(new Probe("B", log)));
            Assert.Throws<ArgumentException>(() => Factory.Node.Transform(a, "b"));

            // Each pass is called on the root only. The expected order A, B, B2, C shows that a
            // node runs its logics in the order they were added, then its children, and that a's
            // whole subtree finishes before its sibling c.
            var passes = new Dictionary<string, Action>
            {
                { "Create", root.OnCreate }, { "Logic", root.OnLogic }, { "PostPhysics", root.OnPostPhysics },
                { "PreDraw", root.OnPreDraw }, { "Draw", root.OnDraw }, { "PostDraw", root.OnPostDraw },
            };
            foreach (var pass in passes)
            {
                // Cleared before each pass so each assertion sees only that pass's entries.
                log.Clear();
                pass.Value();
                Assert.Equal(new[] { "A", "B", "B2", "C" }.Select(t => t + "." + pass.Key), log);
            }

            log.Clear();
            // B answers true, and the log stops at B.Quit: neither B2 nor C is asked once a logic
            // wants to quit.
            Assert.True(root.ShouldQuit());
            Assert.Equal(new[] { "A.Quit", "B.Quit" }, log);
        }

        [Fact]
        public void NodesWithALogicAreGatheredInPreOrder()
        {
            Backend.ResetRegistries();
            TransformNode root = (TransformNode)new TransformGraph("scene").Root;
            TransformNode first = Factory.Node.Mesh(root, "first", 3, 1);
            Factory.Node.Transform(first, "plain");
            TransformNode inner = Factory.Node.Mesh(first, "inner", 3, 1);
            TransformNode last = Factory.Node.Mesh(root, "last", 3, 1);

            // "plain" has no MeshData, so it is skipped even though it sits between first and
            // inner. The result is in pre-order: first, then its child inner, then last.
            Assert.Equal(new[] { first, inner, last }, root.GetNodesWithLogic("MeshData", null));
            Assert.True(first.GetLogic("MeshRenderer") is MeshRenderer);
            Assert.Equal(9, ((MeshData)first.GetLogic("MeshData")).Vertices.Length);
        }

        /// <summary>
        /// Compares X, Y and Z to four decimal places. W is never checked.
        /// </summary>
        static void AssertNear(float x, float y, float z, Vector4 v)
        {
            Assert.Equal(x, v.X, 4);
            Assert.Equal(y, v.Y, 4);
            Assert.Equal(z, v.Z, 4);
        }

        static void AssertNear(float x, float y, float z, Vector3 v)
        {
            // Widens to a Vector4 with W set to 1 only to reuse the other overload.
            AssertNear(x, y, z, new Vector4(v.X, v.Y, v.Z, 1));
        }

        /// <summary>
        /// Each row pairs a node with a camera from the same family. The dynamic parameters let one
        /// test body run over both the newer types and the v-prefixed ones.
        /// </summary>
        public static IEnumerable<object[]> NodeKinds()
        {
            yield return new object[] { new TransformNode("node", null), new CameraNode("camera", null) };
            yield return new object[] { new vTransformNode("node", null), new vCameraNode("camera", null) };
        }

        [Theory]
        [MemberData(nameof(NodeKinds))]
        public void TransformsScaleThenTranslateThenRotate(dynamic node, dynamic camera)
        {
            const float QuarterTurn = (float)(Math.PI / 2);
            node.SetPos(new Vector3(1, 0, 0), TransformSpace.Local);
            // A quarter turn moves local position (1,0,0) to world (0,0,-1). The rotation is
            // applied after the translation, so the position swings around the origin.
            node.Rotate(new Vector3(QuarterTurn, 0, 0), TransformSpace.Local);
            AssertNear(0, 0, -1, node.WorldPosition);

            // Turn adds to the current rotation, and the half turn puts the node at (-1,0,0).
            // Rotate, by contrast, sets the rotation back to a quarter turn.
            node.Turn(new Vector3(QuarterTurn, 0, 0), TransformSpace.Local);
            AssertNear(-1, 0, 0, node.WorldPosition);
            node.Rotate(new Vector3(QuarterTurn, 0, 0), TransformSpace.Local);
            AssertNear(0, 0, -1, node.WorldPosition);

            node.Scale = new Vector3(2, 2, 2);
            Matrix world = node.WorldTransform;
            // Row 0 is the x axis scaled to 2 and then rotated to (0,0,-2). Row 3, the
            // translation, stays (0,0,-1) because scaling comes before the translation.
            AssertNear(0, 0, -2, world.get_Rows(0));
            AssertNear(0, 0, -1, world.get_Rows(3));

            // All three calls throw when given world space.
            Assert.Throws<NotImplementedException>(() => node.Rotate(new Vector3(), TransformSpace.World));
            Assert.Throws<NotImplementedException>(() => node.Turn(new Vector3(), TransformSpace.World));
            Assert.Throws<NotImplementedException>(() => node.SetPos(new Vector3(), TransformSpace.World));

            camera.SetPos(new Vector3(1, 2, 3), TransformSpace.Local);
            camera.Rotate(new Vector3(0, QuarterTurn, 0), TransformSpace.Local);
            Matrix placement = Matrix.Translation(new Vector3(1, 2, 3)) * Matrix.RotationYawPitchRoll(0, QuarterTurn, 0);
            // The camera's WorldTransform is the inverse of its placement (translate, then pitch a
            // quarter turn). The product must be the identity in the first three rows with a zero
            // translation.
            Matrix undone = placement * (Matrix)camera.WorldTransform;
            AssertNear(1, 0, 0, undone.get_Rows(0));
            AssertNear(0, 1, 0, undone.get_Rows(1));
            AssertNear(0, 0, 1, undone.get_Rows(2));
            AssertNear(0, 0, 0, undone.get_Rows(3));
        }

        [Fact]
        public void OlderGraphsRegisterByNameToo()
        {
            Backend.ResetRegistries();
            vTransformGraph old = new vTransformGraph("old");
            Assert.Equal("old_root", old.Root.Name);
            Assert.IsType<vTransformNode>(old.Root);
            Assert.Throws<ArgumentException>(() => new vTransformGraph("old"));
            vGraph.Current.SetCurrent(old);
            // Once a graph is set as current, it can also be looked up by the name "_Current".
            Assert.Same(old, vGraph.Current.GetGraph("_Current"));
            // Passing a parent to the constructor links the child, so no separate add call is
            // needed.
            vTransformNode child = new vTransformNode("child", (vTransformNode)old.Root);
            Assert.Same(old.Root, child.Parent);
        }
    }
}
