// Stand-in for UnityEngine's serialization and inspector attributes (SerializeField, PropertyAttribute, Tooltip, Header, Range, Space).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public class TooltipAttribute : PropertyAttribute
    {
        /// <summary>
        /// Arguments are dropped here; Unity keeps them in fields (tooltip, header, min, max).
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class SpaceAttribute : PropertyAttribute
    {
    }
}
