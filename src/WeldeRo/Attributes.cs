/*
 * Declares Unity property attributes that carry inspector constraints: lower and upper bounds for
 * float and int fields, each with an inclusive flag, plus two marker attributes with no data. The
 * classes hold no logic and only store their constructor arguments for whatever code later reads
 * them.
 */
using UnityEngine;

namespace WeldeRo
{
    public class GreaterThanFloatAttribute : PropertyAttribute
    {
        public float greaterThanFloat;
        public bool inclusive;

        /// <summary>
        /// Stores the bound and flag unchanged; nothing here checks them against any field's value.
        /// </summary>
        public GreaterThanFloatAttribute(float greaterThanFloat, bool inclusive)
        {
            this.greaterThanFloat = greaterThanFloat;
            this.inclusive = inclusive;
        }
    }

    public class GreaterThanIntAttribute : PropertyAttribute
    {
        public int greaterThanInteger;
        public bool inclusive;

        public GreaterThanIntAttribute(int greaterThanInteger, bool inclusive)
        {
            this.greaterThanInteger = greaterThanInteger;
            this.inclusive = inclusive;
        }
    }

    /// <summary>
    /// A marker attribute with no fields; only its presence on a field carries meaning.
    /// </summary>
    public class InvisibleInInspectorAttribute : PropertyAttribute
    {
        public InvisibleInInspectorAttribute()
        {
        }
    }

    public class LessThanFloatAttribute : PropertyAttribute
    {
        public float lessThanFloat;
        public bool inclusive;

        public LessThanFloatAttribute(float lessThanFloat, bool inclusive)
        {
            this.lessThanFloat = lessThanFloat;
            this.inclusive = inclusive;
        }
    }

    public class LessThanIntAttribute : PropertyAttribute
    {
        public int lessThanInteger;
        public bool inclusive;

        public LessThanIntAttribute(int lessThanInteger, bool inclusive)
        {
            this.lessThanInteger = lessThanInteger;
            this.inclusive = inclusive;
        }
    }

    /// <summary>
    /// Also a bare marker with no fields, distinguished from the invisible marker only by its type.
    /// </summary>
    public class ReadOnlyInInspectorAttribute : PropertyAttribute
    {
        public ReadOnlyInInspectorAttribute()
        {
        }
    }
}
