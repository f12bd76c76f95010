/*
 * Resolves a property path on a DataPacket_c subclass into DataProp_c entries, one per dotted
 * segment. The constructor checks the type, stores type and path, and then drains scanProperties
 * into DataProperties, so a bad type or path fails construction. Each segment that leads into a
 * SubDataPacket_c type makes that type the one searched for the next segment.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SolidCore;

namespace Controls
{
    /// <summary>
    /// Description of PacketPropertyFinder_c.
    /// </summary>
    class PacketPropertyFinder_c : PropertyFinder_c
    {
        public PacketPropertyFinder_c(Type packetType, string path) {
            if (packetType.IsSubclassOf(typeof(DataPacket_c))) {
                // PacketType and Path must be set before the scan, because scanProperties reads
                // both.
                PacketType = packetType;
                Path = path;
                foreach (DataProp_c dp in scanProperties()) {
                    DataProperties.Add(dp);
                }
            } else {
                throw new ApplicationException(string.Format("{0} is  not a subclass of {1}",
                                                             packetType.ToString(),
                                                             typeof(DataPacket_c).ToString()));
            }
        }
        protected override IEnumerable<DataProp_c> scanProperties()
        {
            // A path with no dot yields one entry for that property on PacketType. For example,
            // "Outer.Inner.Size" looks up Outer on PacketType, Inner on Outer's return type and
            // Size on Inner's return type, which gives three entries.
            if (Path.Contains(".")) {
                Type dataType = PacketType;
                string[] segments = Path.Split('.');
                for (int i = 0; i < segments.Length; ++i) {
                    PropertyInfo property = getProperty(dataType, segments[i]);
                    DataProp_c dp = new DataProp_c(dataType,property);
                    // Every segment but the last must return a SubDataPacket_c subclass or the scan
                    // throws; the last one may be a plain value.
                    if (property.GetGetMethod().ReturnType.IsSubclassOf(typeof(SubDataPacket_c))) {
                        dataType = property.GetGetMethod().ReturnType;
                    } else if (i < segments.Length - 1) {
                        throw new ApplicationException(string.Format("{0} is  not a subclass of {1}",
                                                                     dataType.ToString(),
                                                                     typeof(SubDataPacket_c).ToString()));
                    }
                    yield return dp;
                }
            } else {
                yield return (new DataProp_c(PacketType, getProperty(PacketType, Path)));
            }
        }

    }
}
