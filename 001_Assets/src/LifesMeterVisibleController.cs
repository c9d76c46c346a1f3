using UnityEngine;

/// <summary>
/// Holds references only; no behaviour acts on them here.
/// </summary>
public class LifesMeterVisibleController : MonoBehaviour {
	
	public GameObject lifesMeter;
	public GameObject moreGames;

	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
