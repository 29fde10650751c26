/*
 * Console tracing helpers. `Trace` prints any object with a prefix and postfix when
 * `ConsoleEnabled` is set. `ToStringMembers` builds a reflection dump with one line per public
 * member. It can skip members that match a freshly constructed instance, and it can nest
 * `ITracable` values and collection items as sub-dumps indented through `Shift`.
 * `UntracableAttribute` placed on a member's type, not on the member, excludes that member.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Welnolin.SmartCitySpace.Settings;
using System.Linq;
using System.Reflection;
using System.Collections;

namespace Welnolin.SmartCitySpace
{
    public class UntracableAttribute : Attribute
    {
        public UntracableAttribute()
        {

        }
    }

    public static class ObjectTracing
    {
        public static void Trace(this object str, string prefix = "", string postfix = "")
        {
            if (ConsoleEnabled)
            {
                Console.WriteLine(prefix + str?.ToString() + postfix);
            }
        }

        public static void TraceMembers(this object obj, bool skipDefauls = true, bool skipMethods = true, bool showTypes = false, bool showTree = false)
        {
            string str = null;
            // The dump is built when either flag is on, but it is printed only when
            // `ConsoleEnabled` is set.
            if (DebugEnabled || ConsoleEnabled)
            {
                str = obj.ToStringMembers(skipDefauls, skipMethods, showTypes, showTree);
            }

            if (ConsoleEnabled)
            {
                Console.WriteLine();
                Console.WriteLine(str);
            }
        }

        public static string ToStringMembers(this object obj, bool skipDefauls = true, bool skipMethods = true, bool showTypes = false, bool showTree = false)
        {
            var objType = obj.GetType();
            var str = "\r\n";

            object testObj = null;

            if (skipDefauls)
            {
                // Needs a public parameterless constructor. Otherwise `CreateInstance` throws
                // outside the per-member try, and the whole call fails.
                testObj = Activator.CreateInstance(objType);
            }

            foreach (var member in objType.GetMembers())
            {
                var memType = member.MemberType;
                // Only methods and constructors are skipped, so events and nested types still get
                // lines. Property accessors are methods and are skipped with them.
                if (skipMethods && (memType == MemberTypes.Method || memType == MemberTypes.Constructor)) continue;

                object memVal = null;
                var memName = member.Name;
                bool isTracable = false;
                bool isEnumerable = false;
                var memberType = typeof(object);
                try
                {
                    if (memType == MemberTypes.Field && member is FieldInfo fieldInfo)
                    {
                        memberType = fieldInfo.FieldType;
                        // The attribute is looked up on the declaration of the member's type.
                        if (memberType?.GetCustomAttributes(false)
                            ?.OfType<UntracableAttribute>()
                            ?.SingleOrDefault() != null
                            ) continue;
                        memVal = fieldInfo.GetValue(obj);
                        // `object ==` compares references, so a member skips only when both values
                        // are the same instance or both are null.
                        if (skipDefauls && memVal == fieldInfo.GetValue(testObj)) continue;
                    }
                    else if (memType == MemberTypes.Property && member is PropertyInfo propertyInfo)
                    {
                        memberType = propertyInfo.PropertyType;
                        if (memberType?.GetCustomAttributes(false)
                            ?.OfType<UntracableAttribute>()
                            ?.SingleOrDefault() != null
                            ) continue;
                        memVal = propertyInfo.GetValue(obj);
                        if (skipDefauls && memVal == propertyInfo.GetValue(testObj)) continue;
                    }
                    isTracable = memberType.GetInterface(nameof(ITracable)) != null;
                    isEnumerable = memberType != typeof(string) && memberType.GetInterface(nameof(IEnumerable)) != null;
                }
                catch
                {
                    // After a failure, the member's header line is still appended, with whatever
                    // values were set before the exception.
                    str += "\n<!Exception!>\n";
                }

                // Shows the first letter of the member kind: F for field, P for property, E for
                // event. For example: a tab, "[F]", a tab, then "Count: 3".
                str += string.Format("\t[{0}" + (showTypes ? " : {1}" : "") + "]\t{2}: ", memType.ToString()[0], memberType, memName);
                if (isEnumerable)
                {
                    var tempEnum = memVal as IEnumerable;
                    // A null collection value is listed as empty.
                    foreach (var el in tempEnum ?? Enumerable.Empty<object>())
                    {
                        if (showTree && el?.GetType()?.GetInterface(nameof(ITracable)) != null)
                        {
                            str += el.ToStringMembers(skipDefauls, skipMethods, showTypes, showTree).Shift() + ", ";
                        }
                        else str += el == null ? "null" : el.ToString();
                        str += ", ";
                    }
                }
                else if (showTree && isTracable && memVal != null)
                {
                    // Nested dumps gain one tab per level, through `Shift`.
                    str += memVal.ToStringMembers(skipDefauls, skipMethods, showTypes, showTree).Shift();
                }
                else str += memVal != null ? memVal.ToString() : null;

                str += "\r\n";
            }

            return str;
        }

        /// <summary>
        /// Public mutable switches read on every call.
        /// </summary>
        public static bool DebugEnabled = false;
        public static bool ConsoleEnabled = true;
    }
}
