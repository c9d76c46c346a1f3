/*
 * Destroys its own game object in Awake. Update sets the z rotation to PingPong(time × 11, 22)
 * minus 11, which spans -11 to 11 degrees.
 */
using UnityEngine;

public class AdDealsAnim : MonoBehaviour
{
	private float rotateSpeed = 11f;


	private void Awake()
	{
		Destroy(gameObject);
	}


	private void Update()
	{
		transform.rotation = Quaternion.Euler(0f, 0f, Mathf.PingPong(Time.time * rotateSpeed, 22f) - 11f);
	}
}
