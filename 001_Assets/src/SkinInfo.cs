using UnityEngine;

public class SkinInfo : MonoBehaviour {

	public GameObject[] skinsObjects;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable(){
		// Random.Range with int bounds excludes the upper bound, so rand is a valid index.
		int rand = Random.Range( 0,skinsObjects.Length );
		foreach ( GameObject skinObj in skinsObjects ){
			skinObj.SetActive( false );
		}
		// Exactly one skin stays visible; an empty array throws here.
		skinsObjects[rand].SetActive( true );
	}
}
