/*
 * Holds the title and price texts and the spinner object of one hint entry.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace evil.words.ui
{
	public class HintMintEntry : MonoBehaviour
	{
		public TextMeshProUGUI Title;
		public TextMeshProUGUI Price;
		public GameObject Spinner;

		public HintMintEntry()
		{
		}
	}
}
