/*
 * Shows a popup that slows play. On Start it cuts the logic speed to a tenth of the start speed
 * for 2.5 seconds, sets it back to the start speed, then hides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UITargetPopup : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    IEnumerator Start()
    {
        Logic.main._currentSpeed = Logic.main.startSpeed / 10f;
        yield return new WaitForSeconds(2.5f);

        Logic.main._currentSpeed = Logic.main.startSpeed;
        Hide();
    }

    public void Hide()
    {
        animator.SetTrigger("hide");
        // The 0.25 second wait before the object is destroyed leaves time after the hide trigger
        // fires.
        StartCoroutine(WaitBeforeClose());
    }

    private IEnumerator WaitBeforeClose()
    {
        yield return new WaitForSeconds(0.25f);
        Destroy(gameObject);
    }
}
