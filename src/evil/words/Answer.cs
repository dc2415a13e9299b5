/*
 * Plain model class holding a single text string.
 */
using LitJson;
using UnityEngine;

namespace evil.words {
	namespace models {
		public class Answer {
			public string text {get;set;}

			public Answer() {}
		}
	}
}
