/*
 * EnableCarousel moves the scroll back to the first item and starts one looping coroutine, first
 * stopping any earlier one. Each pass of the loop waits kItemShowTime, counts the active items and
 * moves the normalized scroll position on by one item's share.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls the game-over carousel on by one item every few seconds, back to the first after the
/// last.
/// </summary>
public class CarouselDisplay : MonoBehaviour
{
    public ScrollRect scrollRect;
    public RectTransform scrollRectTransform;
    public RectTransform itemContainerRectTransform;
    public HorizontalLayoutGroup horizontalLayout;

    private const float kItemShowTime = 3.5f;

    private Coroutine _scrollRoutine;

    public void EnableCarousel()
    {
        if (_scrollRoutine != null)
        {
            StopCoroutine(_scrollRoutine);
        }

        scrollRect.horizontalNormalizedPosition = 0f;
        _scrollRoutine = StartCoroutine(ScrollRoutine());
    }

    private IEnumerator ScrollRoutine()
    {
        while (true)
        {
            yield return Yield.WaitSeconds(kItemShowTime);

            int itemCount = 0;
            for (int i = 0; i < itemContainerRectTransform.childCount; i++)
            {
                if (itemContainerRectTransform.GetChild(i).gameObject.activeSelf)
                {
                    itemCount++;
                }
            }

            // With one active item or none, the carousel stays still, and the division below never
            // sees zero.
            if (itemCount > 1)
            {
                // With 4 active items the step is 1/3, so the position goes 0, 0.33, 0.67, 1, and
                // then wraps to 0. The 1.001 limit lets a sum that lands just over 1 through
                // rounding still show the last item.
                float next = scrollRect.horizontalNormalizedPosition + 1f / (itemCount - 1);
                scrollRect.horizontalNormalizedPosition = (next > 1.001f) ? 0f : next;
            }
        }
    }
}
