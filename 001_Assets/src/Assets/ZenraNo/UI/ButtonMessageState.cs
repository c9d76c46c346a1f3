/*
 * Forwards every press and release to methodName on target, passing the pressed flag as the
 * argument.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    public class ButtonMessageState : MonoBehaviour
    {
        public GameObject target;
        public string methodName;

        public void OnPress(bool pressed)
        {
            if (target != null)
                target.SendMessage(methodName, pressed,
                    SendMessageOptions.DontRequireReceiver);
        }
    }
}
