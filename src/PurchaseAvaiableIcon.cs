/*
 * An icon tagged with a purchase category that hides its own GameObject when it wakes.
 */
using UnityEngine;

public class PurchaseAvaiableIcon : MonoBehaviour
{
    public enum PurchaseType
    {
        CHARACTERS,
        POWERUP_UPGRADES
    }

    public PurchaseType purchaseType;

    public void Awake()
    {
        gameObject.SetActive(false);
    }
}
