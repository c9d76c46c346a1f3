/*
 * On press, activates enableObjects, deactivates disableObjects, saves the scale and shrinks x and
 * y by pressScale while keeping z; at 0.9, a scale of 2 becomes 1.8. Release restores the saved
 * scale but leaves the objects as they were set.
 */
using UnityEngine;

public class ButtonScale : MonoBehaviour
{
    private Vector3 origScale;

    public GameObject[] enableObjects;
    public GameObject[] disableObjects;

    public float pressScale = 0.9f;

    void EnableObjects()
    {
        for (int i = 0; i < enableObjects.Length; i++)
        {
            enableObjects[i].SetActive(true);
        }
    }

    void DisableObjects()
    {
        for (int i = 0; i < disableObjects.Length; i++)
        {
            disableObjects[i].SetActive(false);
        }
    }

    void Start()
    {
    }

    void OnPress(bool pressed)
    {
        if (!transform)
            return;

        Vector3 newScale;

        if (pressed)
        {
            EnableObjects();
            DisableObjects();

            origScale = transform.localScale;

            newScale = origScale * pressScale;
            newScale.z = origScale.z;
        }
        else
        {
            newScale = origScale;
        }

        transform.localScale = newScale;
    }
}
