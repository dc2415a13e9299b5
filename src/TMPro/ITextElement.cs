using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Interface implemented by text elements to allow them to be serializable.
    /// </summary>
    public interface ITextElement
    {
        void Rebuild(UnityEngine.UI.CanvasUpdate update);

        UnityEngine.Material sharedMaterial { get; }

        /// <summary>
        /// This signature matches UnityEngine.Object.GetInstanceID, so components satisfy it
        /// without writing it.
        /// </summary>
        int GetInstanceID();
    }
}
