/*
 * Passes a language code to each direct child's Execute handlers, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LocalizationProxy: MonoBehaviour {
	public LocalizationProxy() {
	}
	public void Execute(string lang) {
		foreach (Transform c in base.transform) {
			c.SendMessage("Execute", lang);
		}
	}
}
