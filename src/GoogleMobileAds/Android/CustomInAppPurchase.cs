/*
 * Wraps an Android Java purchase object for the ad library's in-app purchase interface, forwarding
 * the product id lookup and resolution recording as calls on that object.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Android
{
    class CustomInAppPurchase : ICustomInAppPurchase
    {
        private AndroidJavaObject purchase;

        public CustomInAppPurchase(AndroidJavaObject purchase)
        {
            this.purchase = purchase;
        }

        public string ProductId
        {
            get
            {
                return this.purchase.Call<string>("getProductId");
            }
        }

        public void RecordResolution(PurchaseResolutionType resolution)
        {
            // The resolution is sent as its integer value, not as the C# enum.
            this.purchase.Call("recordResolution", (int) resolution);
        }
    }
}
