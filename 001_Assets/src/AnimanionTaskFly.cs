using UnityEngine;

public class AnimanionTaskFly : MonoBehaviour {

	public AnimationState TaskFlu;
	/// <summary>
	/// Plays the "taskComplidet" clip once at start; the clip name has to match the one on the
	/// Animation component.
	/// </summary>
	void Start () {
		TaskFlu = animation["taskComplidet"];
		transform.GetComponent<Animation>().animation.Play("taskComplidet");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
