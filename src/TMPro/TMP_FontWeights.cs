/*
 * Serializable pair of font assets: a regular typeface and an italic typeface.
 */
using System;
using UnityEngine;

namespace TMPro
{
    [Serializable]
    public struct TMP_FontWeights
    {
        public TMP_FontAsset regularTypeface;
        public TMP_FontAsset italicTypeface;
    }
}
