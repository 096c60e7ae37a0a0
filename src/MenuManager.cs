/*
 * The popup stack is static, shared by every MenuManager and reached without an instance, while
 * the current menu belongs to one instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one menu open at a time, with popups stacked over it.
/// </summary>
public class MenuManager : MonoBehaviour
{
    private static List<BaseMenu> _popups = new List<BaseMenu>();

    private BaseMenu _currentMenu;

    public BaseMenu CurrentMenu
    {
        get { return _currentMenu; }
    }

    /// <summary>
    /// Every menu starts hidden until it is shown.
    /// </summary>
    private void Awake()
    {
        // Static fields outlive a scene, so the stack is emptied here before the scene's menus are
        // hidden.
        _popups.Clear();
        foreach (BaseMenu menu in FindObjectsOfType<BaseMenu>())
        {
            menu.gameObject.SetActive(false);
        }
    }

    public void ShowMenu(BaseMenu menu)
    {
        // Popups close from the top down before the menu changes.
        while (IsPopupActive())
        {
            ClosePopup();
        }

        if (_currentMenu != null)
        {
            _currentMenu.Close();
        }

        _currentMenu = menu;
        menu.Open();
    }

    public static void ShowPopup(BaseMenu popup)
    {
        // A popup already on the stack is neither opened twice nor moved to the top.
        if (_popups.Contains(popup))
        {
            return;
        }

        _popups.Add(popup);
        popup.Open();
    }

    public static void ClosePopup()
    {
        if (_popups.Count == 0)
        {
            return;
        }

        BaseMenu popup = _popups[_popups.Count - 1];
        _popups.RemoveAt(_popups.Count - 1);
        popup.Close();
    }

    public static bool IsPopupActive()
    {
        return _popups.Count > 0;
    }
}
