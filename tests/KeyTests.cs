/*
 * Checks the key types that name data nodes and environment entries. DataNodeKey_c splits a dotted
 * path into parent and leaf parts, and its packet type, attribute type and item index all take
 * part in equality. EnvironmentKey_c and RegistryEnvironmentKey_c flatten a type and path into one
 * string. ModelParameterAttribute resolves a dotted path to a property of a sub-packet.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Controls.Tests
{
    public class KeyTests
    {
        [Fact]
        public void ANodeKeySplitsItsPathAndNamesOneDictionarySlot()
        {
            // For Shapes.Active.Radius: ParentPath is the first part, FullParentPath all but the
            // last, Leaf all but the first.
            DataNodeKey_c key = new DataNodeKey_c(typeof(BoxPacket_c.Circle_c), "Shapes.Active.Radius", typeof(LeafNodeAttribute));
            Assert.Equal("Shapes", key.ParentPath);
            Assert.Equal("Shapes.Active", key.FullParentPath);
            Assert.Equal("Active.Radius", key.Leaf);
            // The nested type's '+' appears as a dot.
            Assert.Equal("Controls.Tests.BoxPacket_c.Circle_c", key.ResourceName);
            DataNodeKey_c single = new DataNodeKey_c(typeof(BoxPacket_c), "Width", typeof(LeafNodeAttribute));
            // A one-part path gives an empty ParentPath, and FullParentPath and Leaf both equal
            // the path.
            Assert.Equal("", single.ParentPath);
            Assert.Equal("Width", single.FullParentPath);
            Assert.Equal("Width", single.Leaf);

            // A null packet type, another attribute type and ItemIndex 1 each make a separate
            // slot, giving four entries.
            Dictionary<DataNodeKey_c, string> slots = new Dictionary<DataNodeKey_c, string>();
            slots[single] = "width";
            slots[new DataNodeKey_c(null, "Width", typeof(LeafNodeAttribute))] = "any packet";
            slots[new DataNodeKey_c(typeof(BoxPacket_c), "Width", typeof(PacketGroupAttribute))] = "group";
            DataNodeKey_c second = new DataNodeKey_c(typeof(BoxPacket_c), "Width", typeof(LeafNodeAttribute));
            second.ItemIndex = 1;
            slots[second] = "second value";
            Assert.Equal(4, slots.Count);
            // The copy constructor gives a key equal to the original.
            Assert.Equal("width", slots[new DataNodeKey_c(single)]);
            Assert.Throws<ApplicationException>(() => new DataNodeKey_c(typeof(BoxPacket_c), "Width", null));
        }

        [Fact]
        public void EnvironmentKeysFlattenTypeAndPath()
        {
            // The dots and '+' of the type name are dropped, as is the dot before Radius.
            Assert.Equal("ControlsTestsBoxPacket_cCircle_cRadius", new EnvironmentKey_c(typeof(BoxPacket_c.Circle_c), ".Radius").Value);
            Assert.Equal(new EnvironmentKey_c(typeof(BoxPacket_c), "Width"), new EnvironmentKey_c(typeof(BoxPacket_c), "Width"));
            Assert.NotEqual(new EnvironmentKey_c(null, "Width"), new EnvironmentKey_c(typeof(BoxPacket_c), "Width"));
            // Dots and '+' in the path both become backslashes after the Box prefix.
            Assert.Equal(@"Box\Options\Width\Unit\Mm", new RegistryEnvironmentKey_c("Box", "Options.Width+Unit.Mm").Value);
            Assert.Equal(new RegistryEnvironmentKey_c(null, "Width"), new RegistryEnvironmentKey_c(null, "Width"));
            Assert.NotEqual(new RegistryEnvironmentKey_c("Box", "Width"), new RegistryEnvironmentKey_c(null, "Width"));
        }

        [Fact]
        public void APathOfTwoPartsResolvesThroughASubPacket()
        {
            ModelParameterAttribute inner = new ModelParameterAttribute(typeof(BoxPacket_c), "Box.Detail.Inner");
            // Detail resolves to the Detail_c sub-packet, whose Inner property becomes the
            // DataProperty.
            Assert.Equal(typeof(BoxPacket_c.Detail_c).GetProperty("Inner"), inner.NodeKey.DataProperty);
            ModelParameterAttribute depth = new ModelParameterAttribute(typeof(BoxPacket_c), "Box.Detail.Depth");
            Assert.Equal(typeof(BoxPacket_c.Detail_c).GetProperty("Depth"), depth.NodeKey.DataProperty);

            // Every part of a dotted path but the last must be a sub-packet.
            Assert.Throws<ApplicationException>(() => new ModelParameterAttribute(typeof(BoxPacket_c), "Box.Width.Depth"));
        }
    }
}
