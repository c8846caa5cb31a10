// Stand-in for NGUI's label, which can't be had here: it holds the text that it shows.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}
