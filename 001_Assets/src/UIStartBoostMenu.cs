/*
 * Counts each disabling of the start boost menu in player prefs while the 5000-meter task is
 * incomplete, and spawns a target popup on some of those counts.
 */
using UnityEngine;

public class UIStartBoostMenu : MonoBehaviour
{
    [SerializeField] private UITargetPopup targetPopupPrefab;

    private const string PREFS_CAN_SHOW_TARGET_COUNTER = "shwtargetcounter";

    void OnDisable()
    {
        if (Achivments.IsCompleteMetersTask5000() == false && targetPopupPrefab != null)
        {
            int firstLaunchStarts = 2;

            var showsCounter = SPlayerPrefs.GetInt(PREFS_CAN_SHOW_TARGET_COUNTER, 0);            
            showsCounter++;            
            SPlayerPrefs.SetInt(PREFS_CAN_SHOW_TARGET_COUNTER, showsCounter);
            SPlayerPrefs.Save();

            // The first two counts are skipped, so the popup appears on counts 3, 8, 13 and so on.
            // For example, count 8 gives (8 - 2 - 1) % 5 == 0.
            if (showsCounter > firstLaunchStarts && ((showsCounter - firstLaunchStarts - 1) % 5 == 0))
            {                
                Instantiate(targetPopupPrefab);
            }
        }
    }
}
