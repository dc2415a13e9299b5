using UnityEngine;
using Debug = UnityEngine.Debug;


namespace TMPro
{
    /// <summary>
    /// Enumerator which defines the type of units used by a tag attribute.
    /// </summary>
    public enum TagUnits
    {
        /// <summary>
        /// Value is in pixel units (px).
        /// </summary>
        Pixels,
        /// <summary>
        /// Value is in font units which is fontscale * fontsize or (pointsize * 0.01f)
        /// </summary>
        FontUnits,
        /// <summary>
        /// Value is in percentage of font units.
        /// </summary>
        Percentage
    }


    /// <summary>
    /// Structure which holds information about the attributes of each HTML type tag
    /// </summary>
    public struct TagAttribute
    {
        /// <summary>
        /// A plain value struct: copies are independent, so changes must go to the stored element,
        /// not to a local copy.
        /// </summary>
        public int startIndex;
        public int length;
        public int hashCode;
    }


    /// <summary>
    /// Each value is a single bit, so values can be combined with | and tested with &amp;; None is
    /// 0, meaning no bit is set.
    /// </summary>
    public enum TagType
    {
        None = 0x0,
        NumericalValue = 0x1,
        StringValue = 0x2,
        ColorValue = 0x4
    }


    public struct XML_TagAttribute
    {
        public int nameHashCode;
        public TagType valueType;
        public int valueStartIndex;
        public int valueDecimalIndex;
        public int valueLength;
        public int valueHashCode;
    }

}
