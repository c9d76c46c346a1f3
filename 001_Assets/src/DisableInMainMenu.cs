/*
 * Each time this object is enabled, deactivates every listed object while Game.instance.inMenu is
 * true and activates them otherwise.
 */
using UnityEngine;

public class DisableInMainMenu : MonoBehaviour {

    public GameObject[] disableObjects;

    void DisableObjects()
    {
        for (int i = 0; i < disableObjects.Length; i++)
        {
            if (Game.instance.inMenu)
            {
                disableObjects[i].SetActive(false);
            }
            else
            {
                disableObjects[i].SetActive(true);
            }
        }
    }

    void OnEnable()
    {
        DisableObjects();
    }
}
