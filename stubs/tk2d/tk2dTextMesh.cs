// Stands in for 2D Toolkit's tk2dTextMesh: a text component that only holds its text.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	private string _text;

	public string text
	{
		get
		{
			return _text;
		}
		set
		{
			_text = value;
		}
	}
}
