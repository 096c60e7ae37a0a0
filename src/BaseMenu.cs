using System.Collections;
using UnityEngine;

/// <summary>
/// A full-screen menu (or, through BasePopup, a popup) that MenuManager opens and closes. No
/// transition clip plays here: the open event runs on the frame after the menu is shown, once its
/// scripts have started, and the exit event as soon as it is hidden.
/// </summary>
public class BaseMenu : MonoBehaviour
{
    public GameController gameController;
    public CollectableHeaderDisplay header;
    public NotEnoughCurrency notEnoughCurrenyPopup;

    private bool _isOpen;

    public bool IsOpen
    {
        get { return _isOpen; }
    }

    protected virtual void Awake()
    {
    }

    public void Open()
    {
        gameObject.SetActive(true);
        _isOpen = true;
        StartCoroutine(OpenComplete());
    }

    private IEnumerator OpenComplete()
    {
        yield return null;
        AnimOpenCompleteEvent();
    }

    public void Close()
    {
        _isOpen = false;
        gameObject.SetActive(false);
        AnimExitCompleteEvent();
    }

    protected virtual void AnimOpenCompleteEvent()
    {
    }

    protected virtual void AnimExitCompleteEvent()
    {
    }
}
