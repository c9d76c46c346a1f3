/*
 * Exposes the most recently awakened shop window through the static instance field.
 */
using UnityEngine;

public class ShopWindow : MonoBehaviour {

	public static ShopWindow instance;
	
	bool[] musicStates = new bool[3] { false, false, false };
	
	void Awake(){
		instance = this;
	}
	
	void OnEnable () {
	}
	
	void OnDisable() {
	}
}
