/*
 * Scrolls a row of sprites left at speed units per second and moves the leftmost one to the right
 * end once it passes -fieldWidth, which makes the strip endless. Awake records each field's
 * starting position and array index so that Reset can restore both. Play restarts the Begin
 * coroutine, which calls Move every frame. Start also registers this component with the game's
 * animation controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldMover : MonoBehaviour
{
    private Dictionary<GameObject, Vector3> basicPositions = new Dictionary<GameObject, Vector3>();
    private Dictionary<GameObject, int> basicIndex = new Dictionary<GameObject, int>();

    public GameObject[] fields;
    public Action<GameObject> onSwap;

    /// <summary>
    /// A 0-255 value that Awake converts to a 0-1 alpha on every field's sprite.
    /// </summary>
    public int alpha = 255;
    public float fieldWidth = 2048;
    public float speed = 600;
    public float koeff = 1;

    void Awake()
    {
        for (var i = 0; i < fields.Length; i++)
        {
            GameObject obj = fields[i];
            basicPositions.Add(obj, obj.transform.localPosition);
            basicIndex.Add(obj, i);

            Color color = obj.GetComponent<SpriteRenderer>().color;
            color.a = alpha / 255f;
            obj.GetComponent<SpriteRenderer>().color = color;
        }
    }

    public void Reset()
    {
        foreach (var obj in basicPositions.Keys)
        {
            obj.transform.localPosition = basicPositions[obj];
            // Puts each field back into its original array slot, so the order matches the restored
            // positions.
            fields[basicIndex[obj]] = obj;
        }
    }

    public void Start()
    {
        Play();
        Game.instance.animationController.Register(this);
    }

    public void Play()
    {
        Stop();
        StartCoroutine(Begin());
    }

    public void Stop()
    {
        StopAllCoroutines();
    }

    public void Pause()
    {
    }

    IEnumerator Begin()
    {
        while (true)
        {
            Move(Time.deltaTime);
            yield return null;
        }
    }

    void Move(float dt)
    {
        float move = dt*speed;
        var delta = new Vector3(move, 0, 0);
        bool needSwap = false;
        for (int i = 0; i < fields.Length; i++)
        {
            Vector3 moved = fields[i].transform.localPosition;
            moved -= delta;
            if (i == 0)
            {
				// Only the first field is tested, e.g. it is recycled once its x reaches -2048
				// with the default width.
				needSwap = moved.x <= -fieldWidth;
            }
            fields[i].transform.localPosition = moved;
        }
        if (needSwap)
        {
			// Placed one fieldWidth after the last field, so fields need to start exactly
			// fieldWidth apart to stay seamless.
			Vector3 posNew = fields [fields.Length - 1].transform.localPosition + new Vector3 (fieldWidth, 0f, 0f);
			fields [0].transform.localPosition = posNew;
        }

        if (needSwap)
        {
            // Rotates the array so that index 0 is always the leftmost field; onSwap receives the
            // recycled object.
            GameObject o = fields[0];
            for (int i = 0; i < fields.Length-1; i++)
            {
                fields[i] = fields[i + 1];
            }
            fields[fields.Length - 1] = o;
            if (onSwap != null)
            {
                onSwap(o);
            }
        }
    }
}
