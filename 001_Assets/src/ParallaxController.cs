/*
 * Sets ground, background and cloud scroll speeds from one game speed. Clouds keep their starting
 * speed as a base, so at speed 0 only they move.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxController:MonoBehaviour {
    public FieldMover _ground;
    public List<FieldMover> _topBackgrounds;
    public List<FieldMover> _clouds;
    public static ParallaxController main;
    public Dictionary<FieldMover, float> basicValues = new Dictionary<FieldMover, float>();
	void Awake () {
        main = this;
		foreach(FieldMover f in _clouds)
        {
            basicValues.Add(f,f.speed);
        }
        SetMoveSpeed(0);
	}

    public void SetMoveSpeed(float speed)
    {
        _ground.speed = speed * 5f;

        foreach(FieldMover mover in _topBackgrounds)
        {
            mover.speed = speed * mover.koeff;
        }

        foreach (FieldMover mover in _clouds)
        {
            // A cloud missing from basicValues, such as one added after Awake, throws
            // KeyNotFoundException.
            mover.speed = basicValues[mover] + speed * mover.koeff;
        }

    }
}
