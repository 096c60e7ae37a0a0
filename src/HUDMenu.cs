/*
 * Shows active powerups on a fixed pool of timer displays, all of them hidden on Start. A new
 * powerup restarts a running timer of the same type, or else claims the first inactive timer. If
 * neither exists, an error is logged.
 */
using System.Linq;
using UnityEngine;

public class HUDMenu : BaseMenu
{
    [Header("Specific Menu Params")]
    public PowerupTimer[] timers;
    
    private void Start()
    {
        for (int i = 0; i < this.timers.Length; i++)
        {
            this.timers[i].gameObject.SetActive(false);
        }
    }
    
    public void SetPowerupActive(PowerupObject.ItemType type, float duration)
    {
        PowerupTimer[] array;
        // A running timer of the same type is restarted with the new duration instead of taking a
        // second slot.
        if ((array = timers.Where(e => e.Type == type && e.Active).ToArray()).Length > 0)
        {
            array[0].ResetTimer(type, duration);
            return;
        }
        if ((array = timers.Where(e => !e.Active).ToArray()).Length > 0)
        {
            array[0].gameObject.SetActive(true);
            array[0].ResetTimer(type, duration);
            return;
        }
        Debug.LogError("No avaiable powerup display slots - ensure there's enough to accomidate the max number of powerups the player can hold!");
    }
    
    /// <summary>
    /// Every timer with a matching type is hidden, not only the first.
    /// </summary>
    public void DissablePowerup(PowerupObject.ItemType type)
    {
        for (int i = 0; i < this.timers.Length; i++)
        {
            if (this.timers[i].Type == type)
            {
                this.timers[i].gameObject.SetActive(false);
            }
        }
    }
    
    public void ResetAllPowerupDisplays()
    {
        for (int i = 0; i < this.timers.Length; i++)
        {
            this.timers[i].ResetForNewGame();
        }
    }

    #region Platform Android/iOS Specific

    //--------Anything beneath here is Platform specific, pointless on WebGl

    #endregion

    #region WebGL Platform Specific
    //----------Anything below is Platform specific, pointless on Android/iOS

    #endregion

}
