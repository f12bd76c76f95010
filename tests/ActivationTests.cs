/*
 * Checks the activation attributes against one packet. A range rule compares an int property with
 * a list of allowed values. An object rule tests whether a property holds a value. A geometry rule
 * compares the type wrapped by a GeometryWrapper_w with a list of type names. Any of these rules
 * is expected to throw ApplicationException when the named property is not on the packet type or
 * the type is not a packet.
 */
using System;
using SolidCore;
using Xunit;

namespace Controls.Tests
{
    public class ActivationTests
    {
        [Fact]
        public void ActivationRulesDecideFromThePacket()
        {
            BoxPacket_c packet = new BoxPacket_c { Count = 3 };
            // Count is 3, so the list {1, 3} holds it and {2} does not.
            Assert.True(new ActivationDependencyRangeAttribute(typeof(BoxPacket_c), "Count", new[] { 1, 3 }).shouldActivate(packet));
            Assert.False(new ActivationDependencyRangeAttribute(typeof(BoxPacket_c), "Count", new[] { 2 }).shouldActivate(packet));

            ObjectBasedActivationDependencyAttribute face = new ObjectBasedActivationDependencyAttribute(typeof(BoxPacket_c), "Face");
            // Face starts out empty on a new packet, so the rule stays off until a wrapper is
            // assigned.
            Assert.False(face.shouldActivate(packet));
            packet.Face = new BoxPacket_c.FaceWrapper_w();
            Assert.True(face.shouldActivate(packet));

            // The allowed types are given as full type names. A wrapper of double is expected to
            // match, while one of string, or one wrapping no type at all, is not.
            ActivationDependencyGeomWrapperAttribute geometry = new ActivationDependencyGeomWrapperAttribute(typeof(BoxPacket_c), "Geometry", new object[] { "System.Int32", "System.Double" });
            Assert.False(geometry.shouldActivate(packet));
            packet.Geometry = new GeometryWrapper_w(typeof(double));
            Assert.True(geometry.shouldActivate(packet));
            packet.Geometry = new GeometryWrapper_w(typeof(string));
            Assert.False(geometry.shouldActivate(packet));
            packet.Geometry = new GeometryWrapper_w(null);
            Assert.False(geometry.shouldActivate(packet));
        }

        [Fact]
        public void AnActivationRuleNeedsAPropertyOfItsPacket()
        {
            Assert.Throws<ApplicationException>(() => new ObjectBasedActivationDependencyAttribute(typeof(BoxPacket_c), "Height"));
            Assert.Throws<ApplicationException>(() => new ObjectBasedActivationDependencyAttribute(typeof(string), "Length"));
        }
    }
}
