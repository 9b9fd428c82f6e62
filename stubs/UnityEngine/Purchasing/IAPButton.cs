// Unity IAP stand-in: the in-app purchase button over a billing stand-in that answers every purchase unpaid unless a test's own call lets payments through (plain stand-in).
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public partial class Product
    {
        public Product(string id)
        {
            this.id = id;
        }

        public string id { get; }
    }

    [RequireComponent(typeof(Button))]
    public partial class IAPButton : MonoBehaviour
    {
        private static bool paymentsAccepted;

        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        static IAPButton()
        {
            EngineLoop.ResetHooks += () => paymentsAccepted = false;
        }

        public string productId;

        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();

        public static void AcceptPaymentsForTest()
        {
            paymentsAccepted = true;
        }

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(PurchaseProduct);
        }

        private void PurchaseProduct()
        {
            if (paymentsAccepted)
            {
                onPurchaseComplete.Invoke(new Product(productId));
            }
        }
    }
}
