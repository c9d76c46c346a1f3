/*
 * At Start, sets the text of a TextMesh and a tk2dTextMesh on this object, when present, to the
 * localized string for id. The static flag switches the language to English only the first time
 * any instance starts.
 */
using UnityEngine;

public class SetLocazitionText : MonoBehaviour 
{
	public string id;

	private string text;
	public TextMesh textMesh;
	public tk2dTextMesh tk2dTextMesh;

	private static bool initLocalization = false;

	// Use this for initialization
	void Start () 
	{
		Init ();

		text = Language.Get(id);

		GetTextObject();
		SetText();
	}

	void Init()
	{
		if (!initLocalization) {
			Language.SwitchLanguage("en");
			initLocalization = true;
		}


	}

	void GetTextObject()
	{
		if (!textMesh) 
			textMesh = gameObject.GetComponent< TextMesh >();

		if (!tk2dTextMesh)
			tk2dTextMesh = gameObject.GetComponent < tk2dTextMesh >();

	}

	void SetText()
	{
		if (textMesh)
			textMesh.text = text;
		
		if (tk2dTextMesh)
			tk2dTextMesh.text = text;
	}

	public static void SetSext(TextMesh textMesh, string id)
	{
	}
}
