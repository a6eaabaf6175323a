/*
 * Lets lineup items be reordered by dragging. While an item is pressed it is left where the drag
 * puts it. When a pressed item's trigger touches another such item, the two exchange home
 * positions, and each unpressed item glides toward its TargetPos every frame. Each exchange sends
 * OnArrayChanged up the hierarchy.
 */
using UnityEngine;
using Common;

public class PostionChangeItem : MonoBehaviour {


    private Vector3 origPos;

    private Vector3 targetPos;
    private bool isPressed = false;
	// Use this for initialization
	void Start () {
        OrigentPos = transform.localPosition;
        TargetPos = OrigentPos;
        GameLog.Log("pos is: " + OrigentPos);
	}
	
	// Update is called once per frame
	void Update () {
        if (isPressed)
        {
            return;
        }

        // Only the x distance is checked. Within 0.01 the item snaps to the target; otherwise it
        // lerps by 20 × deltaTime. At 50 fps that is 0.4 of the remaining distance per frame.
        float xDiffer = Mathf.Abs(transform.localPosition.x - TargetPos.x);
        if (xDiffer > 0f && xDiffer < 0.01f)
        {
            transform.localPosition = TargetPos;
            return;
        }
        transform.localPosition = Vector3.Lerp(transform.localPosition, TargetPos,
                Time.deltaTime * 20.0f);

	}

    public Vector3 OrigentPos
    {
        get { return origPos; }
        set { origPos = value; }
    }

    public Vector3 TargetPos
    {
        get { return targetPos; }
        set { targetPos = value; }
    }

    void OnTriggerEnter(Collider other)
    {
        if (isPressed)
        {
            var go = other.gameObject;
            var item = go.GetComponent<PostionChangeItem>();

            if (item == null)
            {
                return;
            }

            // The dragged item targets the other item's old home, and the other item targets the
            // dragged item's home. The homes are then exchanged, so further swaps build on the new
            // order.
            Vector3 temp = item.OrigentPos;
            TargetPos = temp;
            item.TargetPos = OrigentPos;

            temp = OrigentPos;
            OrigentPos = item.OrigentPos;
            item.OrigentPos = temp;

            // notify event
            SendMessageUpwards("OnArrayChanged");
            // tracking
            DataTracking.SendBtnClickEvent("更换顺序", TrackingModule.英雄);
        }
    }

    void OnPress(bool isDown)
    {
        isPressed = isDown;
    }
}
