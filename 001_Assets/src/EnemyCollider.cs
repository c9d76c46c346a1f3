/*
 * Counts an enemy as avoided once it scrolls past x -520 without having touched the character, and
 * reports a touch to the game logic.
 */
using UnityEngine;

public class EnemyCollider : MonoBehaviour {
	/// <summary>
	/// Static, so it is shared by all enemies; each enemy adds at most one.
	/// </summary>
	public static int avoidedEnemy = 0;
	bool added;
	bool enter;

	Transform _transform;

	void Start() {
		_transform = transform;
		if (GetComponent<Animator>() != null) {
			Game.instance.animationController.Register(GetComponent<Animator>());
		}
		if (transform.childCount > 0 && transform.GetChild(0).GetComponent<Animator>() != null) {
			Game.instance.animationController.Register(transform.GetChild(0).GetComponent<Animator>());
		}
	}
	void Update() {
		if (!added) {
			// added stops a later frame from counting this enemy again, and enter leaves out
			// enemies that hit the character.
			if (_transform.position.x < -520f && !enter) {
				avoidedEnemy++;
				if(Achivments.main) {
					Achivments.main.obstacles++;
				}
				added = true;
			}
		}
	}
	void OnTriggerEnter2D(Collider2D other) {
		if(other.gameObject.tag == "Character") {
			enter = true;
			Game.instance.logic.onEnemyCollide();
			// While the collider is disabled, this enemy cannot report the collision again.
			collider2D.enabled = false;
		}
	}
}
