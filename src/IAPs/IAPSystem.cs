/*
 * Identifiers for purchasable products, plus serializable item data for currency and character
 * purchases. Each enum member is given an explicit integer, so reordering the declarations does
 * not change any member's number.
 */
using UnityEngine;

namespace IAPs
{
    public enum IAPEnumType
    {
        None = 0,
        Gem_Pack_1 = 1,
        Gem_Pack_2 = 2,
        Gem_Pack_3 = 3,
        Gem_Pack_4 = 4,
        Coin_Pack_1 = 5,
        Coin_Pack_2 = 6,
        Coin_Pack_3 = 7,
        Coin_Pack_4 = 8,
        Coin_Pack_5 = 9,
        Starter_Pack_1 = 10,
        Starter_Pack_1_Promo = 11,
        Santa_Character_Event = 12
    }
	
    namespace Types
    {
        /// <summary>
        /// Currency purchase item: the currency type, a sprite used for display, and the amount as
        /// an integer.
        /// </summary>
        [System.Serializable]
        public struct CurrencyIAP
        {
            public Consumables.Currency type;
            public Sprite displayImage;
            public int value;
        }

        [System.Serializable]
        public struct CharacterIAP
        {
            public CharacterList.Type id;
        }
    }
}
