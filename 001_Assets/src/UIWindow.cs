using UnityEngine;
using System.Collections;

/// <summary>
/// A window that closes by sliding to a height and then switching to the given active state.
/// </summary>
public class UIWindow : MonoBehaviour
{
    /// <summary>
    /// Seconds the closing slide takes; kept under the 0.2 s that MainMenuController waits before
    /// putting the mission window back.
    /// </summary>
    public float moveTime = 0.15f;

    /// <summary>
    /// Slides the window to local y = position, then sets it active or not (false closes it). A
    /// window that is already off takes the height and state at once.
    /// </summary>
    public void Deactive(bool active, float position)
    {
        if (!gameObject.activeInHierarchy)
        {
            SetY(position);
            gameObject.SetActive(active);
            return;
        }
        StopAllCoroutines();
        StartCoroutine(Slide(active, position));
    }

    private IEnumerator Slide(bool active, float position)
    {
        float startY = transform.localPosition.y;
        float time = 0;
        while (time < moveTime)
        {
            time += Time.deltaTime;
            SetY(Mathf.Lerp(startY, position, time / moveTime));
            yield return null;
        }
        SetY(position);
        gameObject.SetActive(active);
    }

    private void SetY(float y)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, y, p.z);
    }
}
