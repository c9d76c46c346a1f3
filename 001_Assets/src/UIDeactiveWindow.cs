/*
 * Deactivates the assigned window, passing the fixed arguments false and -555.
 */
using UnityEngine;

public class UIDeactiveWindow : MonoBehaviour
{
    public UIWindow window;

    public void DeactiveWindow()
    {
        window.Deactive(false, -555.0f);
    }
}
