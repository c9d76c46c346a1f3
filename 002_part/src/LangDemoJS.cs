/*
 * A component whose only member is an empty Main method.
 */
using UnityEngine;

[System.Serializable]
public class LangDemoJS : MonoBehaviour {
	
	public void Main  () {
	
	}
}
