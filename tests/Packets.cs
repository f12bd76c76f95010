using CmdInterface;
using SolidCore;

namespace Controls.Tests
{
    public class BoxPacket_c : MainDataPacket_c
    {
        public double Width { get; set; }
        public int Count { get; set; }
        public FaceWrapper_w Face { get; set; }
        [OptionalModelRef]
        public FaceWrapper_w Edge { get; set; }
        public GeometryWrapper_w Geometry { get; set; }
        public Detail_c Detail { get; set; }
        public Shape_c ActivePacket { get; set; }

        public class FaceWrapper_w : CoreWrapper_w
        {
        }

        public class Detail_c : SubDataPacket_c
        {
            public Inner_c Inner { get; set; }
            public double Depth { get; set; }
        }

        public class Inner_c : SubDataPacket_c
        {
        }

        public abstract class Shape_c : SubDataPacket_c
        {
        }

        public class Circle_c : Shape_c
        {
            public double Radius { get; set; }
        }

        public class Square_c : Shape_c
        {
            public double Side { get; set; }
        }
    }

    public class LidPacket_c : MainDataPacket_c
    {
        public BoxPacket_c.Shape_c ActivePacket { get; set; }
    }

    /// <summary>
    /// A leaf whose minimum data is fixed, for the group walks. Not public, so that test discovery
    /// does not reflect over its members, whose WPF types do not load here.
    /// </summary>
    internal class FixedLeaf : LeafNodeAttribute
    {
        private bool m_hasMinimumData;

        public FixedLeaf(string path, bool hasMinimumData) : base(typeof(BoxPacket_c), path)
        {
            m_hasMinimumData = hasMinimumData;
        }

        public override bool HasMinimumData()
        {
            return m_hasMinimumData;
        }
    }
}

namespace Controls.Tests
{
    public static class Tree
    {
        /// <summary>
        /// Builds as the page builder does: every node mapped, then parented, then its hints set up.
        /// </summary>
        public static RootGroupAttribute Build(params DataAttribute[] nodes)
        {
            RootGroupAttribute root = new RootGroupAttribute();
            foreach (DataAttribute node in nodes)
            {
                node.BuildAttributeMap(root);
            }
            foreach (DataAttribute node in nodes)
            {
                node.BuildParentChild(root);
            }
            foreach (DataAttribute node in nodes)
            {
                node.setupHintAttribute();
            }
            return root;
        }
    }
}
