// Stand-in for the app store's billing service (not rebuilt). Every purchase is answered unpaid; only
// a test's own call to ApproveNextPurchase makes the next one pay.
using System;
using UnityEngine;

namespace Billing
{
    public static class AppStore
    {
        static bool isNextApproved;

        public static void ApproveNextPurchase() { isNextApproved = true; }

        public static void Purchase(string productId, Action<bool> onFinished)
        {
            bool isPaid = isNextApproved;
            isNextApproved = false;
            Debug.Log("AppStore: purchase of " + productId + (isPaid ? " paid" : " not paid"));
            onFinished(isPaid);
        }
    }
}
