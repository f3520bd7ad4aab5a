/*
 * Sizes four corner rectangles so that together they cover SliceToThis plus padding: each corner
 * is half the target's width and height plus the padding on its two outer sides. Update recomputes
 * only when the target's sizeDelta differs from the stored size.
 */
using UnityEngine;
public class NineSliceThis : MonoBehaviour {

    public RectTransform UpperLeft;
    public RectTransform UpperRight;
    public RectTransform LowerRight;
    public RectTransform LowerLeft;

    public RectTransform SliceToThis;

    public float paddingUp;
    public float paddingRight;
    public float paddingDown;
    public float paddingLeft;

    public bool lockDown;
    public bool lockUp;

    private float width;
    private float height;

    void Update () 
    {
		if(width != SliceToThis.sizeDelta.x || height != SliceToThis.sizeDelta.y)
        {
            width = SliceToThis.sizeDelta.x;
            height = SliceToThis.sizeDelta.y;

            // With a lock, height is doubled so the free side's corners span the whole target
            // height and the locked side's corners shrink to padding; a 100x40 target with
            // lockDown and no padding gives upper corners of 50x40 and lower corners of 50x0.
            if (lockDown || lockUp)
                height = height * 2.0f;

            if (!lockUp)
            {
                UpperLeft.sizeDelta = new Vector2(width / 2.0f + paddingLeft, height / 2.0f + paddingUp);
                UpperRight.sizeDelta = new Vector2(width / 2.0f + paddingRight, height / 2.0f + paddingUp);
            }
            else
            {
                UpperLeft.sizeDelta = new Vector2(width / 2.0f + paddingLeft, paddingUp);
                UpperRight.sizeDelta = new Vector2(width / 2.0f + paddingRight, paddingUp);
            }

            if (!lockDown)
            {
                LowerRight.sizeDelta = new Vector2(width / 2.0f + paddingRight, height / 2.0f + paddingDown); ;
                LowerLeft.sizeDelta = new Vector2(width / 2.0f + paddingLeft, height / 2.0f + paddingDown);
            }
            else
            {
                LowerRight.sizeDelta = new Vector2(width / 2.0f + paddingRight, paddingDown); ;
                LowerLeft.sizeDelta = new Vector2(width / 2.0f + paddingLeft, paddingDown);
            }
        }
	}
}
