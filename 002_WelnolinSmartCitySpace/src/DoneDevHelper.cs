/*
 * Development aid that reflects over a type's public fields and properties and traces, through
 * `ObjectTracing.Trace`, which lack `DoneAttribute`. `QuestAttribute` is declared but not read
 * here. With `recursive` set, it descends into member types that implement `ITracable` and carries
 * the member path along in `prefix`.
 */
using Xamarin.Forms;
using System;
using System.Reflection;

namespace Welnolin.SmartCitySpace
{
    public class DoneAttribute : Attribute
    {
        public DoneAttribute()
        {

        }
    }

    public class QuestAttribute : Attribute
    {
        public QuestAttribute()
        {

        }
    }

    public static class DoneDevHelper
    {
        public static void WhatsNotDone(this object obj, bool recursive = false, bool showDone = false, string prefix = "")
        {
            // The object overload forwards the runtime type of the instance to the `Type`
            // overload.
            WhatsNotDone(obj?.GetType(), recursive, showDone, prefix);
        }

        public static void WhatsNotDone(this Type type, bool recursive = false, bool showDone = false, string prefix = "")
        {
            // `GetMembers()` returns only public members, so private fields are never reported.
            foreach (var member in type.GetMembers())
            {
                if (member.MemberType == MemberTypes.Property || member.MemberType == MemberTypes.Field)
                {
                    if (member.GetCustomAttribute(typeof(DoneAttribute)) != null)
                    {
                        if (showDone) member.Name.Trace(prefix + "Done: ");
                    }
                    else
                    {
                        // Output looks like `[Not done] Name` followed by two tabs and `{
                        // Full.Type.Name }`.
                        member.Name.Trace("[Not done] " + prefix, "\t\t{ " + type?.ToString() + " }");
                    }
                    if (recursive)
                    {
                        Type memType = null;
                        if (member.MemberType == MemberTypes.Field && member is FieldInfo fieldInfo)
                        {
                            memType = fieldInfo.FieldType;
                        }
                        else if (member.MemberType == MemberTypes.Property && member is PropertyInfo propertyInfo)
                        {
                            memType = propertyInfo.PropertyType;
                        }

                        // The interface is found by its simple name only.
                        if (memType != null && memType.GetInterface(nameof(ITracable)) != null)
                        {
                            // The new prefix puts the member name before the old prefix, so paths
                            // read innermost-first. For example, member B inside member A is
                            // printed as "A -> B", while B's own members get the prefix "B -> A ->
                            // ".
                            memType.WhatsNotDone(recursive, showDone, member.Name + " -> " + prefix);
                        }
                    }
                }
            }
        }
    }
}
