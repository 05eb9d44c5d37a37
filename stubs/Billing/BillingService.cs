// Stand-in of the platform's billing service (not it): there is no store on this machine, so every
// purchase answers unpaid. Only a test may have a purchase paid, with PayNextPurchase.
using System;
using UnityEngine;

namespace Billing
{
    public static class BillingService
    {
        static bool _payNext;

        /// <summary>
        /// For tests: the next purchase answers paid.
        /// </summary>
        public static void PayNextPurchase()
        {
            _payNext = true;
        }

        public static void Purchase(string productId, Action<bool> onCompleted)
        {
            bool paid = _payNext;
            _payNext = false;
            if (!paid)
                Debug.Log("[Billing stand-in] No store here: " + productId + " is not paid.");
            onCompleted(paid);
        }
    }
}
