/*
 * Two navigation choices: Auto or Manual.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions {
    public enum NavigationMode { Auto, Manual }
}
