/*
 * Builds small attribute trees with Tree.Build over BoxPacket_c and its nested packet types, then
 * checks how each node finds its parent, its key and its packet. Nodes are looked up in the root's
 * NodeDictionary by a DataNodeKey_c made of packet type, property path and node kind. Further
 * cases cover manipulators joining selection sets, the selection kind chosen per wrapper property,
 * and array groups switching their active child. Change notices climbing to the root packet group,
 * packet replacement and the rejection of trees that cannot be built are covered as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CmdInterface;
using SolidCore;
using Xunit;

namespace Controls.Tests
{
    public class AttributeTreeTests
    {
        [Fact]
        public void NodesAreMappedByKeyAndParentedUnderTheirPacketGroups()
        {
            PacketGroupAttribute box = new PacketGroupAttribute(typeof(BoxPacket_c));
            ModelParameterAttribute width = new ModelParameterAttribute(typeof(BoxPacket_c), "Width");
            List<DataAttribute> nodes = new List<DataAttribute> { box, width };
            // One packet group is created per subtype of Shape_c for the given path. The test
            // expects exactly Circle_c and Square_c, sorted by name.
            List<UiAttribute> shapes = new PacketGroupAllSubTypesAttr(typeof(BoxPacket_c.Shape_c), "ActivePacket").CreateAttrs();
            nodes.AddRange(shapes.Cast<DataAttribute>());
            // The dotted path puts the parameter under the circle group. Its key's DataProperty is
            // the last segment, Radius.
            ModelParameterAttribute radius = new ModelParameterAttribute(typeof(BoxPacket_c.Circle_c), "ActivePacket.Radius");
            nodes.Add(radius);

            RootGroupAttribute root = Tree.Build(nodes.ToArray());

            Assert.Equal(new[] { typeof(BoxPacket_c.Circle_c), typeof(BoxPacket_c.Square_c) },
                shapes.Cast<PacketGroupAttribute>().Select(g => g.DataPacket.GetType()).OrderBy(t => t.Name));
            // The key's third part is the node kind, LeafNodeAttribute, not the concrete class
            // ModelParameterAttribute.
            Assert.Same(width, root.NodeDictionary[new DataNodeKey_c(typeof(BoxPacket_c), "Width", typeof(LeafNodeAttribute))]);
            Assert.Same(box, width.Parent);
            // With no packet group above it, box is expected to be a root packet group.
            Assert.True(box.IsRootPacketGroup);
            PacketGroupAttribute circle = (PacketGroupAttribute)root.NodeDictionary[new DataNodeKey_c(typeof(BoxPacket_c.Circle_c), "ActivePacket", typeof(PacketGroupAttribute))];
            Assert.Same(circle, radius.Parent);
            Assert.Equal("Radius", radius.NodeKey.DataProperty.Name);
        }

        [Fact]
        public void AManipulatorAttachesToTheSelectionAtItsPath()
        {
            PacketGroupAttribute box = new PacketGroupAttribute(typeof(BoxPacket_c));
            ModelWrapperSetAttribute face = new ModelWrapperSetAttribute(new[] { typeof(BoxPacket_c) }, "Face", 1);
            ManipulatorAttribute manipulator = new ManipulatorAttribute(typeof(BoxPacket_c), "Face");

            Tree.Build(box, face, manipulator);

            // The manipulator shares the set's packet type and path "Face". It is expected to
            // become the set's ManipulatorSet, while its parent is still the box group.
            Assert.Same(manipulator, face.ManipulatorSet);
            Assert.Same(box, manipulator.Parent);
        }

        [Fact]
        public void AWrapperPropertyBecomesARequiredOrOptionalSelection()
        {
            ModelWrapperAttribute face = new ModelWrapperAttribute(typeof(BoxPacket_c), "Face", 1);
            ModelWrapperAttribute edge = new ModelWrapperAttribute(typeof(BoxPacket_c), "Edge", 1);

            // The selection kind comes from the property of BoxPacket_c, not from the attribute's
            // arguments. The same arguments give a SingleSelection_c for Face and an
            // OptionalSelection_c for Edge.
            Assert.IsType<SingleSelection_c>(Assert.Single(face.SelSet[typeof(BoxPacket_c)]));
            Assert.IsType<OptionalSelection_c>(Assert.Single(edge.SelSet[typeof(BoxPacket_c)]));
        }

        [Fact]
        public void AWholePacketListTakesOneSelectionPerWrapperProperty()
        {
            // An empty path takes the packet's wrapper properties as a whole. The test expects
            // three selections, in the order required, optional, required.
            ModelWrapperListAttribute list = new ModelWrapperListAttribute(typeof(BoxPacket_c), "", 1);

            Assert.Equal(new[] { typeof(SingleSelection_c), typeof(OptionalSelection_c), typeof(SingleSelection_c) },
                list.SelSet[typeof(BoxPacket_c)].Select(sel => sel.GetType()));
        }

        [Fact]
        public void APacketArrayTakesTheMemberGroupOfThePacketItReads()
        {
            PacketGroupArrayAttribute shapes = new PacketGroupArrayAttribute(new[] { typeof(BoxPacket_c.Circle_c), typeof(BoxPacket_c.Square_c) }, "ActivePacket");
            PacketGroupAttribute circle = new PacketGroupAttribute(typeof(BoxPacket_c.Circle_c), "ActivePacket");
            PacketGroupAttribute square = new PacketGroupAttribute(typeof(BoxPacket_c.Square_c), "ActivePacket");
            // Parents are set before Build. The array is expected to end up under the root, keep
            // circle and square as its child groups in that order, and start with the first one
            // active.
            circle.Parent = shapes;
            square.Parent = shapes;
            RootGroupAttribute root = Tree.Build(shapes, circle, square);
            Assert.Same(root, shapes.Parent);
            Assert.Equal(new[] { circle, square }, shapes.ChildGroups.Cast<PacketGroupAttribute>());
            Assert.Same(circle, shapes.ActiveChild);

            // Transferring a Square_c packet switches the active child to square. The array's
            // DataPacket becomes the square group's packet.
            shapes.TransferDataFromPacket(new BoxPacket_c.Square_c());

            Assert.Same(square, shapes.ActiveChild);
            Assert.Same(square.DataPacket, shapes.DataPacket);
        }

        [Fact]
        public void AChangeBelowAPacketGroupReachesTheRootPacketGroupWithItsPath()
        {
            PacketGroupAttribute box = new PacketGroupAttribute(typeof(BoxPacket_c));
            PacketGroupAttribute circle = new PacketGroupAttribute(typeof(BoxPacket_c.Circle_c), "ActivePacket");
            circle.Parent = box;
            ModelParameterAttribute radius = new ModelParameterAttribute(typeof(BoxPacket_c.Circle_c), "ActivePacket.Radius");
            ModelParameterReadOnlyAttribute width = new ModelParameterReadOnlyAttribute(typeof(BoxPacket_c), "Width", "Width");
            Tree.Build(box, circle, radius, width);
            List<string> paths = new List<string>();
            // Of the two changes, only the radius one is expected to arrive at the root packet
            // group, with its full dotted path. The circle group's handler would add a marker
            // string, which the assertion rules out.
            box.DataChanged += (group, path) => paths.Add(path);
            circle.DataChanged += (group, path) => paths.Add("not the root packet group");

            radius.NotifyDataChanged(radius, typeof(BoxPacket_c.Circle_c));
            width.NotifyDataChanged(width, typeof(BoxPacket_c));

            Assert.Equal(new[] { "ActivePacket.Radius" }, paths);
        }

        [Fact]
        public void AChangeInAnotherArrayMemberMakesItActiveThoughNobodyListens()
        {
            PacketGroupAttribute box = new PacketGroupAttribute(typeof(BoxPacket_c));
            PacketGroupArrayAttribute shapes = new PacketGroupArrayAttribute(new[] { typeof(BoxPacket_c.Circle_c), typeof(BoxPacket_c.Square_c) }, "ActivePacket");
            PacketGroupAttribute circle = new PacketGroupAttribute(typeof(BoxPacket_c.Circle_c), "ActivePacket");
            PacketGroupAttribute square = new PacketGroupAttribute(typeof(BoxPacket_c.Square_c), "ActivePacket");
            circle.Parent = shapes;
            square.Parent = shapes;
            Tree.Build(box, shapes, circle, square);
            // A page holds the array in a modal container, whose AddChild loads WPF types: the
            // array hangs straight under the box group here.
            shapes.Parent = box;
            FixedLeaf side = new FixedLeaf("Width", true);
            circle.AddChild(new FixedLeaf("Width", false));
            square.AddChild(side);
            shapes.Enabled = true;

            // A change reported from a leaf under square makes square the active child, even
            // though no handler is attached to DataChanged.
            shapes.NotifyDataChanged(side, typeof(BoxPacket_c.Square_c));

            Assert.Same(square, shapes.ActiveChild);
        }

        [Fact]
        public void AReplacedPacketMovesTheGroupToTheNewPacket()
        {
            PacketGroupAttribute box = new PacketGroupAttribute(typeof(BoxPacket_c));
            Tree.Build(box, new ModelParameterAttribute(typeof(BoxPacket_c), "Width"));
            DataPacket_c first = box.DataPacket;
            BoxPacket_c second = new BoxPacket_c();
            BoxPacket_c third = new BoxPacket_c();

            // first.Replace(second) moves the group to second. The group no longer listens to
            // first, so first.Replace(third) leaves it on second until second itself is replaced.
            first.Replace(second);
            first.Replace(third);
            Assert.Same(second, box.DataPacket);
            second.Replace(third);
            Assert.Same(third, box.DataPacket);
        }

        [Fact]
        public void TreeRulesRejectWhatCannotBeBuilt()
        {
            PacketGroupAttribute box = new PacketGroupAttribute(typeof(BoxPacket_c));
            // A node cannot be its own child, and a packet group needs a subclass of DataPacket_c
            // rather than DataPacket_c itself. A parameter needs a property that exists on its
            // packet.
            Assert.Throws<ApplicationException>(() => box.AddChild(box));
            Assert.Throws<ApplicationException>(() => new PacketGroupAttribute(typeof(string)));
            Assert.Throws<ApplicationException>(() => new PacketGroupAttribute(typeof(DataPacket_c)));
            Assert.Throws<ApplicationException>(() => new ModelParameterAttribute(typeof(BoxPacket_c), "Height"));

            RootGroupAttribute root = new RootGroupAttribute();
            // Two modal containers with the path "ActivePacket" clash in one root map, even for
            // different packet types.
            new ModalGroupContainerAttribute(typeof(BoxPacket_c), "ActivePacket").BuildAttributeMap(root);
            ModalGroupContainerAttribute second = new ModalGroupContainerAttribute(typeof(LidPacket_c), "ActivePacket");
            Assert.Throws<ApplicationException>(() => second.BuildAttributeMap(root));
        }
    }
}
