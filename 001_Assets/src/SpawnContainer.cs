/*
 * Holds inspector-assigned references to a top and a bottom game object.
 */
using UnityEngine;

public class SpawnContainer : MonoBehaviour {
	public GameObject top;
	public GameObject bottom;

	public SpawnContainer(){}
}
