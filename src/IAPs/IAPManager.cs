using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace IAPs
{
    /// <summary>
    /// The store's products from IAPData.json, indexed by IAPEnumType. A purchase goes to the store
    /// service; when it is paid the product is marked purchased and its BaseIAP grants it.
    /// </summary>
    public class IAPManager
    {
        public enum PromoIAP
        {
            PROMO_STARTER_PACK = 11
        }

        [Serializable]
        public class ProductData
        {
            public string name;
            public string price;
        }

        [Serializable]
        public class IAPEntry
        {
            public IAPEnumType type;
            public ProductData data;
            public float promoDurationHours;
            public Types.CurrencyIAP[] rewards = new Types.CurrencyIAP[0];
            public Types.CharacterIAP[] characters = new Types.CharacterIAP[0];
        }

        private static IAPManager _instance;

        public List<IAPEntry> IAPs = new List<IAPEntry>();

        private readonly List<BaseIAP> _registered = new List<BaseIAP>();

        public static IAPManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IAPManager();
                    _instance.Load();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Entries are placed by their type, whatever their order in the file.
        /// </summary>
        private void Load()
        {
            string path = FileDataPaths.GetDataFilePath(FileDataPaths.DataPath.StreamingAssetsPath, FileDataPaths.IAPData);
            List<IAPEntry> entries = JsonConvert.DeserializeObject<List<IAPEntry>>(File.ReadAllText(path));

            int typeCount = Enum.GetValues(typeof(IAPEnumType)).Length;
            for (int i = 0; i < typeCount; i++)
            {
                IAPs.Add(null);
            }

            foreach (IAPEntry entry in entries)
            {
                IAPs[(int)entry.type] = entry;
            }
        }

        public void Register(BaseIAP iap)
        {
            _registered.RemoveAll(r => r == null);
            if (!_registered.Contains(iap))
            {
                _registered.Add(iap);
            }
        }

        /// <summary>
        /// The purchaser grants the product; without one, the first live BaseIAP registered for
        /// that product does, so a purchase is never granted twice.
        /// </summary>
        public void AttemptPurchase(IAPEntry iap, BaseIAP purchaser = null)
        {
            Store.StoreService.Purchase(iap.data.name, paid =>
            {
                if (!paid)
                {
                    Debug.Log("Purchase not completed: " + iap.data.name);
                    return;
                }

                IAPPrefs.SetPurchasedIAP(iap.data.name);
                PlayerPrefs.Save();

                BaseIAP granter = purchaser;
                if (granter == null)
                {
                    granter = _registered.Find(r => r != null && r.type == iap.type);
                }

                if (granter != null)
                {
                    granter.OnPurchased();
                }
            });
        }
    }
}
