// Stand-in for the Java in-app purchase object that the Android ads SDK hands over, reached
// through AndroidJavaObject. No store is here: it only answers its product id and keeps the
// resolution code it was given.
namespace GoogleMobileAds.Android
{
    public class JavaInAppPurchase
    {
        private readonly string productId;

        public JavaInAppPurchase(string productId)
        {
            this.productId = productId;
        }

        /// <summary>The code that recordResolution was given; null until then.</summary>
        public int? RecordedResolution { get; private set; }

        public string getProductId()
        {
            return productId;
        }

        public void recordResolution(int resolution)
        {
            RecordedResolution = resolution;
        }
    }
}
