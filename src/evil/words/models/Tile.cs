/*
 * Plain holder for a tile's text, stored exactly as assigned.
 */
using UnityEngine;

namespace evil.words.models
{
    public class Tile
    {
        public Tile () {}

        public string text
        {
            get;
            set;
        }
    }
}
