/*
 * Wraps a question string, upper-casing it when it is assigned, so ToString returns capitals.
 */
using UnityEngine;

namespace evil.words.models
{
    public class Question
    {
        string _text;

        public Question() {}

        public string text
        {
            get { return _text; }
            set { _text = value.ToUpper(); }
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
