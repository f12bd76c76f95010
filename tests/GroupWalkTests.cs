/*
 * Drives the group walks of trees made by Tree.Build: the minimum-data and preview checks, the
 * search for a satisfied packet group, and FilterAttrs lookups. The leaves are FixedLeaf nodes
 * with a fixed minimum-data answer, so only Enabled flags and tree shape change the results.
 */
using Xunit;

namespace Controls.Tests
{
    public class GroupWalkTests
    {
        [Fact]
        public void MinimumDataNeedsEveryEnabledChildAndPreviewOnlyOne()
        {
            PacketGroupAttribute box = new PacketGroupAttribute(typeof(BoxPacket_c));
            FixedLeaf width = new FixedLeaf("Width", true);
            FixedLeaf count = new FixedLeaf("Count", false);
            RootGroupAttribute root = Tree.Build(box, width, count);

            // Count lacks its data, so the tree lacks minimum data, yet Width alone is enough to
            // preview.
            Assert.False(root.HasMinimumData());
            Assert.True(root.HasMinimumToPreview());
            Assert.Null(root.FindSatisfiedPacketAttribute());

            // Disabling Count leaves only Width, which has its data, so box is now satisfied.
            count.Enabled = false;
            Assert.True(root.HasMinimumData());
            Assert.Same(box, root.FindSatisfiedPacketAttribute());

            width.Enabled = false;
            // With both leaves disabled, no enabled child is left to preview.
            Assert.False(root.HasMinimumToPreview());
        }

        [Fact]
        public void FilterAttrsTakesDirectChildrenFirstThenEachNestedGroupInOrder()
        {
            PacketGroupAttribute box = new PacketGroupAttribute(typeof(BoxPacket_c));
            PacketGroupAttribute inner = new PacketGroupAttribute(typeof(BoxPacket_c), "ActivePacket");
            // Nests inner under box before the build.
            inner.Parent = box;
            FixedLeaf deep = new FixedLeaf("ActivePacket.Width", true);
            FixedLeaf shallow = new FixedLeaf("Width", true);
            PacketGroupAttribute lid = new PacketGroupAttribute(typeof(LidPacket_c));
            RootGroupAttribute root = Tree.Build(box, inner, lid, deep, shallow);
            // Added after the build, as a direct child of lid.
            lid.AddChild(new FixedLeaf("Count", true));

            // box holds shallow directly and deep through inner; the direct child is returned.
            Assert.Same(shallow, box.FilterAttrs<FixedLeaf>(attr => true));
            // A match deep in the first group beats a direct child of a later group.
            Assert.Same(deep, root.FilterAttrs<FixedLeaf>(attr => attr != shallow));
            // No ModelParameterAttribute exists in the tree, so the result is null.
            Assert.Null(root.FilterAttrs<ModelParameterAttribute>(attr => true));
        }
    }
}
