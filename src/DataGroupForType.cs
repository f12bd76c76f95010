/*
 * Builds a PacketGroupAttribute for a type and property path after scanning the type's public
 * properties for one whose type derives from CoreWrapper_w or is an array of such elements. The
 * result is never null.
 */
using System;
using SolidCore;
using System.Reflection;

namespace Controls
{
    class DataGroupForType
    {
        public static PacketGroupAttribute Group(Type t, string path)
        {
            PacketGroupAttribute attr = null;
            foreach (PropertyInfo pi in t.GetProperties())
            {
                Type retType = pi.PropertyType;
                // && binds tighter than ||, so this reads as "array whose element type derives
                // from CoreWrapper_w" or "type that derives from CoreWrapper_w".
                if (retType.IsArray &&
                                retType.GetElementType().IsSubclassOf(typeof(CoreWrapper_w)) ||
                                retType.IsSubclassOf(typeof(CoreWrapper_w)))
                {
                    attr = new PacketGroupAttribute(t, path);
                    break;
                }
            }
            // Reached with attr null when no property matched, including a type with no public
            // properties.
            if (attr == null)
            {
                attr = new PacketGroupAttribute(t, path);
            }
            return attr;
        }
    }
}
