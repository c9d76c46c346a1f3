using UnityEngine;

namespace Assets.ZenraNo.UI
{
    /// <summary>
    /// Turns the mouse into a touch each frame: a press captures the nearest collider's object under
    /// the pointer and sends it OnPress(true), moves send it OnDrag(delta in pixels), and the release
    /// sends OnPress(false), then OnTap() if the pointer is still over that object.
    /// </summary>
    public class TouchDispatcher : MonoBehaviour
    {
        class MouseTouch : TouchData
        {
            public Vector2 pointer;
            public GameObject captured;

            public override int id { get { return -1; } }
            public override Vector2 position { get { return pointer; } }
            public override GameObject capturedObject { get { return captured; } }
        }

        MouseTouch mouse;

        void Update()
        {
            Vector2 position = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                GameObject hit = ObjectAt(position);
                mouse = hit ? new MouseTouch { pointer = position, captured = hit } : null;
                Send("OnPress", true);
            }
            else if (mouse != null && position != mouse.pointer)
            {
                Vector2 delta = position - mouse.pointer;
                mouse.pointer = position;
                Send("OnDrag", delta);
            }
            if (mouse != null && Input.GetMouseButtonUp(0))
            {
                Send("OnPress", false);
                if (ObjectAt(position) == mouse.captured)
                {
                    Send("OnTap", null);
                }
                mouse = null;
            }
        }

        static GameObject ObjectAt(Vector2 position)
        {
            Camera cam = Camera.main;
            Collider2D hit = cam ? Physics2D.OverlapPoint(cam.ScreenToWorldPoint(position)) : null;
            return hit ? hit.gameObject : null;
        }

        void Send(string methodName, object value)
        {
            if (mouse != null && mouse.captured)
            {
                mouse.captured.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
