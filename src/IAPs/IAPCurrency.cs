/*
 * Extends BaseIAP with a public integer amount and a Consumables.Currency value.
 */
using UnityEngine;

namespace IAPs{
    public class IAPCurrency : BaseIAP
    {
        public int amount;
        public Consumables.Currency currency;
    }
}
