/*
 * Resolves a property path on a CoreWrapper_w subclass into DataProp_c entries, checking the type
 * and filling DataProperties in the constructor so that errors surface during construction. Unlike
 * the packet finder, a dotted path requires every segment, the last one included, to return a
 * CoreWrapper_w subclass.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SolidCore;

namespace Controls
{
    /// <summary>
    /// Description of WrapperPropertyFinder_c.
    /// </summary>
    class WrapperPropertyFinder_c : PropertyFinder_c
    {
        public WrapperPropertyFinder_c(Type packetType, string path) {
            if (packetType.IsSubclassOf(typeof(CoreWrapper_w))) {
                PacketType = packetType;
                Path = path;
                foreach (DataProp_c dp in scanProperties()) {
                    DataProperties.Add(dp);
                }
            } else {
                throw new ApplicationException(string.Format("{0} is  not a subclass of {1}",
                                                             packetType.ToString(),
                                                             typeof(CoreWrapper_w).ToString()));
            }
        }
        protected override IEnumerable<DataProp_c> scanProperties()
        {
            // Without a dot, one entry is yielded and the property's return type is not checked.
            if (Path.Contains(".")) {
                Type dataType = PacketType;
                foreach (string s in Path.Split('.')) {
                    PropertyInfo property = getProperty(dataType, s);
                    DataProp_c dp = new DataProp_c(dataType, property);
                    // For example, "Outer.Inner" needs Outer to return a wrapper type, which is
                    // then searched for Inner, and Inner's own return type must be a wrapper too,
                    // or the scan throws before yielding Inner.
                    if (property.GetGetMethod().ReturnType.IsSubclassOf(typeof(CoreWrapper_w))) {
                        dataType = property.GetGetMethod().ReturnType;
                    } else {
                        throw new ApplicationException(string.Format("{0} is  not a subclass of {1}",
                                                                     dataType.ToString(),
                                                                     typeof(CoreWrapper_w).ToString()));
                    }
                    yield return dp;
                }
            } else {
                yield return (new DataProp_c(PacketType, getProperty(PacketType, Path)));
            }
        }

    }
}
