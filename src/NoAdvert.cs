/*
 * A popup whose retry button just closes the current popup through MenuManager.
 */
using UnityEngine;

public class NoAdvert : BasePopup
{
    public void RetryButton()
    {
        MenuManager.ClosePopup();
    }

}
