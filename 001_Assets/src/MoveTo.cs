using UnityEngine;

/// <summary>
/// Sits switched off on the character. Game switches it on when a run starts, and it then brings
/// the character along x to its running place (a restart spawns it off screen at x -1000) and
/// switches itself off again.
/// </summary>
public class MoveTo : MonoBehaviour
{
    public float x = -350f;
    public float speed = 1000f;

    void Update()
    {
        Vector3 position = transform.position;
        position.x = Mathf.MoveTowards(position.x, x, speed * Time.deltaTime);
        transform.position = position;

        if (position.x == x)
        {
            enabled = false;
        }
    }
}
