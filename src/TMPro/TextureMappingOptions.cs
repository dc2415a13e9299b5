using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Options to determine if text mapping will occur per character or per line.
    /// </summary>
    public enum TextureMappingOptions
    {
        /// <summary>
        /// Character is 0 and so the value of an unset field.
        /// </summary>
        Character,
        Line,
        Paragraph,
        MatchAspect
    };
}
