/*
 * Daily reward entry that pairs an id and an amount with the currency type it grants.
 */
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Dailys
{
    [System.Serializable]
    public struct Reward
    {
        public int id;
        public int amount;
        public Consumables.Currency rewardType;
    }
}
