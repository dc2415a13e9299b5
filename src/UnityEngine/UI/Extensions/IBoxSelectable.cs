using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    //A basic class for any game object which would live inside the marquee tool. (Can be static or interactable)
    public interface IBoxSelectable
    {
        bool selected
        {
            get;
            set;
        }
        bool preSelected
        {
            get;
            set;
        }
        /// <summary>
        /// This matches Component.transform, so any MonoBehaviour satisfies it without extra code.
        /// </summary>
        Transform transform
        {
            get;
        }
    }
}
