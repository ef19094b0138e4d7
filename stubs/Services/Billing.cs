// Stand-in for the in-app billing SDK: every purchase answers unpaid; only a test that sets PayForTests gets paid purchases.
using System.Collections.Generic;
using UnityEngine;

namespace VRTunnelRace.Ads
{
    public class InAppPurchaseController
    {
        /// <summary>Set only by tests: purchases are paid while it is true.</summary>
        public static bool PayForTests { get; set; }

        static readonly InAppPurchaseController instance = new InAppPurchaseController();
        readonly List<string> bought = new List<string>();

        public static InAppPurchaseController Instance()
        {
            return instance;
        }

        public void BuyGoProButtonClick() { Buy("ActiveUpgradePro"); }

        public void BuyNoAdsButtonClick() { Buy("ActiveNoads"); }

        public void BuyXColorButtonClick() { Buy("ActiveColor"); }

        public void Buy1kGold() { Buy("ActiveGold"); }

        public void RestoreButtonOnClick()
        {
            Debug.Log("Restore purchases: " + bought.Count);
            foreach (string product in bought)
            {
                GameObject.Find("GameManager").SendMessage(product);
            }
        }

        void Buy(string product)
        {
            if (!PayForTests)
            {
                Debug.Log("Purchase " + product + " not paid");
                return;
            }
            Debug.Log("Purchase " + product + " paid");
            if (product != "ActiveGold") bought.Add(product);
            GameObject.Find("GameManager").SendMessage(product);
        }
    }
}
