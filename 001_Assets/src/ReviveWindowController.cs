/*
 * Shows the current run's distance, the best distance and the money as text, refreshed on Start
 * and every enable; Awake publishes the instance statically.
 */
using UnityEngine;

public class ReviveWindowController : MonoBehaviour
{
	public static ReviveWindowController instance;

	public tk2dTextMesh currentDistanceTK;
	public tk2dTextMesh bestDictanceTK;
	public tk2dTextMesh coinsStatusTK;	

	void Awake () 
	{
		instance = this;
	}
	
	
	void Start ()
	{
		UpdateData();
	}
	
	void OnEnable()
	{
		UpdateData();
	}
	
	public void UpdateData()
	{		
		currentDistanceTK.text = ""+(int)Game.instance.logic._distance+" M";
		bestDictanceTK.text = ""+(int)Logic._bestDistance+" M";
		coinsStatusTK.text = ""+Game.instance.logic._money;		
	}
}
