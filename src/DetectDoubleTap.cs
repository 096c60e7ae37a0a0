/*
 * Detects a double tap by remembering, across calls, each touch that began along with the time it
 * began. Each call adds new touches, keeps only those from the last 0.3 seconds and reports a
 * double tap when any two kept touches lie within 100 screen pixels, so it must be called every
 * frame with the current touches.
 */
using System.Collections.Generic;
using UnityEngine;


public class DetectDoubleTap
{

    private List<TouchItem> touchesList = new List<TouchItem>();
    private float doubleTapTimeVal = 0.3f;
    private float doubleTapDistanceVal = 100f;


    public bool TapFound(Touch[] touchesIn)
    {
        for (int i = 0; i < touchesIn.Length; i++)
        {
            if (touchesIn[i].phase == TouchPhase.Began)
            {
                TouchItem tempTouch = new TouchItem();
                tempTouch.SetUpTouch(touchesIn[i], Time.time);
                touchesList.Add(tempTouch);

            }
        }
        List<TouchItem> removeTouches = new List<TouchItem>();

        for (int i = 0; i < touchesList.Count; i++)
        {
            // A touch is kept while its age is at most 0.3 seconds: one stamped at 1.0 survives at
            // 1.25 but is dropped at 1.35.
            if ((Time.time - touchesList[i].timeStamp) <= doubleTapTimeVal)
            {

                removeTouches.Add(touchesList[i]);
            }
        }


        touchesList = removeTouches;

        for (int i = 0; i < touchesList.Count; i++)
        {
            for (int j = 0; j < touchesList.Count; j++)
            {
                // Skipping i == j stops a touch from pairing with itself.
                if (i != j)
                {
                    // A double tap needs two recent touches near the same screen position.
                    if (Vector2.Distance(touchesList[i].touch.position, touchesList[j].touch.position) <= doubleTapDistanceVal)
                    {
                        return true;              
                    }
                }
            }
        }


        return false;
    }



    class TouchItem
    {
        public float timeStamp;
        public Touch touch = new Touch();

        public void SetUpTouch(Touch touchIn, float timeIn)
        {
            touch = touchIn;
            timeStamp = timeIn;
        }
    }
}
