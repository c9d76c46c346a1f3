/*
 * On enable, deactivates its own object while the saved Tutorial_Completed flag is zero.
 */
using UnityEngine;

public class EnableOnTutorialComplete : MonoBehaviour {

    void OnEnable()
    {
        if (SPlayerPrefs.GetInt("Tutorial_Completed", 0) == 0)
        {
            gameObject.SetActive(false);
        }
    }
}
