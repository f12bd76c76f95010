/*
 * Checks how settings and registry parameter attributes register in a RootEnvironmentAttribute
 * through BuildEnvironmentMap, how the root finds them again by property name, and that it rejects
 * a second attribute whose environment key matches one already registered. Each test builds its
 * own root.
 */
using System;
using EnvironmentCore;
using Xunit;

namespace Controls.Tests
{
    public class EnvironmentTests
    {
        [Fact]
        public void SettingsAndRegistryAttributesRegisterUnderTheRootByKey()
        {
            RootEnvironmentAttribute root = new RootEnvironmentAttribute();
            SettingsParameterAttribute width = new SettingsParameterAttribute(typeof(BoxPacket_c), "Width", SettingsUsage_e.eAlways);
            // Named by a path and a name instead of a packet type.
            RegistryParameterAttribute count = new RegistryParameterAttribute("Box", "Count");
            width.BuildEnvironmentMap(root);
            count.BuildEnvironmentMap(root);

            Assert.Equal(2, root.EnvironmentAttributes.Count);
            Assert.Same(width, root.getEnvAttributeFromProperty("Width"));
            Assert.Same(count, root.getEnvAttributeFromProperty("Count"));
            // A property that was never registered gives null.
            Assert.Null(root.getEnvAttributeFromProperty("Depth"));
            // A registry attribute built from a path reports eAlways usage here.
            Assert.Equal(RegistryUsage_e.eAlways, count.SettingsUsage);
            // Path and name join with a backslash: "Box" and "Count" give Box\Count.
            Assert.Equal(@"Box\Count", count.RegEnvKey.Value);
        }

        [Fact]
        public void TwoAttributesCannotShareOneEnvironmentKey()
        {
            RootEnvironmentAttribute root = new RootEnvironmentAttribute();
            new SettingsParameterAttribute(typeof(BoxPacket_c), "Width", SettingsUsage_e.eAlways).BuildEnvironmentMap(root);
            new RegistryParameterAttribute("Box", "Count").BuildEnvironmentMap(root);

            // Same type and property as the first registration, so it throws even though the usage
            // differs.
            Assert.Throws<ApplicationException>(() => new SettingsParameterAttribute(typeof(BoxPacket_c), "Width", SettingsUsage_e.eOnCreateOnly).BuildEnvironmentMap(root));
            // Registry attributes named by a path have no packet type, so the path alone is the key.
            Assert.Throws<ApplicationException>(() => new RegistryParameterAttribute("Lid", "Count").BuildEnvironmentMap(root));
            // The typed Count key differs from the path key Box\Count, so it registers and the
            // count reaches three.
            new RegistryParameterAttribute(typeof(BoxPacket_c), "Count", RegistryUsage_e.eAlways).BuildEnvironmentMap(root);
            Assert.Equal(3, root.EnvironmentAttributes.Count);
        }
    }
}
