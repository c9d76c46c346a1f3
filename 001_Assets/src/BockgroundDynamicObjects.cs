/*
 * Shows each object with even odds at start. Then, every 0.5 to 10 seconds, it flips one randomly
 * chosen object on or off.
 */
using UnityEngine;

public class BockgroundDynamicObjects : MonoBehaviour 
{
	public enum ObjectsType
	{
		WINDOWS,
		EYES,
	}
	public ObjectsType type;
	public GameObject[] objects;
	private float timeToChange;


	private void Start () 
	{
		timeToChange = 0.5f;
		
		foreach (GameObject go in objects) 
		{
			// The integer Range excludes its max, so this returns 0 or 1. Index 496 likewise
			// reaches every slot from 0 to Length-1.
			int rnd = Random.Range(0, 2);
			if (rnd == 1)
			{
				go.SetActive(false);
			}
			else
			{
				go.SetActive(true);
			}
		}
	}
	
	private void Update () 
	{
		timeToChange -= Time.deltaTime;
		if (timeToChange <= 0 )
		{
			timeToChange = Random.Range(0.5f, 10f);
			int rnd = Random.Range(0, objects.Length);
			GameObject go = objects[rnd];
			if (go.activeSelf)
			{
				go.SetActive(false);
			}
			else
			{
				go.SetActive(true);
			}
		}
	}
}
