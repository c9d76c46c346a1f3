using UnityEngine;
using System.Collections.Generic;

namespace Assets.ZenraNo {
/// <summary>
/// This script destroys the GameObject if there already exists a GameObject with the same uniqueName.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour {
	public string uniqueName;
	
	static Dictionary<string, GameObject> uniques = new Dictionary<string, GameObject>();

	void Awake() {
		GameObject other;
		// A registered object that was destroyed counts as absent, so this instance replaces it.
		if( uniques.TryGetValue(uniqueName, out other) && other) {
			Destroy(gameObject);
		} else {
			uniques[uniqueName] = gameObject;
			DontDestroyOnLoad(gameObject);
		}
	}
}
}//ns
