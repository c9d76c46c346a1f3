/*
 * Turns accumulated drag into discrete swipe messages. Each axis whose total passes dragTreshold
 * in app coordinates sends the message named for that direction to target, then starts again from
 * zero.
 */
using Assets.ZenraNo;
using Assets.ZenraNo.UI;
using UnityEngine;

[ExecuteInEditMode]
public class Swipe : MonoBehaviour
{
	/// <summary>
	/// Разница в координатах, после которой будет скидывание
	/// </summary>
	public float dragTreshold = 50f;
    private Vector2 dragDelta;
    public FlexibleCamera flexibleCamera;

    public GameObject target;

    public string OnDragUp;
    public string OnDragDown;
    public string OnDragLeft;
    public string OnDragRight;

    bool captured;

    void Awake()
    {
        this.FindAndSetInNotNull(ref flexibleCamera);
    }

	public void OnPress(bool pressed)
	{
	    dragDelta = Vector2.zero;
	    // Both a new press and a release clear the accumulated delta, and only drags made while
	    // pressed count.
	    captured = pressed;
	}

    void OnDisable()
    {
        // Clearing capture on disable stops drags from counting after the object is enabled again,
        // until the next press.
        captured = false;
    }

	public void OnDrag(Vector2 delta)
	{
	    if (!captured)
	    {
	        return;
	    }

	    dragDelta += flexibleCamera.ToAppCoord(delta);

	    // Axes are checked separately, so one drag can fire both a horizontal and a vertical
	    // message; with threshold 50, x moves of −30 then −25 reach −55 and fire OnDragLeft.
	    if (Mathf.Abs(dragDelta.x) > dragTreshold)
	    {
	        if (dragDelta.x < 0)
	        {
	            Drag(OnDragLeft);
	        }
	        else
	        {
	            Drag(OnDragRight);
	        }
	        dragDelta.x = 0;
	    }

	    if (Mathf.Abs(dragDelta.y) > dragTreshold)
	    {
            if (dragDelta.y < 0)
            {
                Drag(OnDragDown);
            }
            else
            {
                Drag(OnDragUp);
            }
            dragDelta.y = 0;
	    }
    }

    private void Drag(string methodName)
    {
        // An empty name turns that direction off.
        if (target && !string.IsNullOrEmpty(methodName))
        {
            target.SendMessage(methodName);
        }
    }
}
