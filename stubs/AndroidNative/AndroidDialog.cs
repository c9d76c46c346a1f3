// Stands in for the Android Native plugin's native Yes/No dialog: it stays open until the host or a test answers it.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult
{
	YES,
	NO
}

public class AndroidDialog : MonoBehaviour
{
	static List<AndroidDialog> shown = new List<AndroidDialog>();

	public string title;
	public string message;

	public Action<AndroidDialogResult> OnComplete = delegate { };

	// For the host and tests: the dialogs shown and not yet answered, oldest first; a restart of the game closes them.
	public static List<AndroidDialog> Open
	{
		get
		{
			return shown.FindAll(dialog => dialog != null);
		}
	}

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		GameObject holder = new GameObject("AndroidDialog");
		DontDestroyOnLoad(holder);
		AndroidDialog dialog = holder.AddComponent<AndroidDialog>();
		dialog.title = title;
		dialog.message = message;
		shown.Add(dialog);
		return dialog;
	}

	// For the host and tests: answers the newest open dialog, which closes it.
	public static void Answer(AndroidDialogResult result)
	{
		List<AndroidDialog> open = Open;
		AndroidDialog dialog = open[open.Count - 1];
		shown.Remove(dialog);
		Destroy(dialog.gameObject);
		dialog.OnComplete(result);
	}
}
