// Stand-in for UnityEngine.Purchasing (Unity IAP): a store that initializes at once and answers every purchase unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
    public enum InitializationFailureReason {
    }

    public enum PurchaseProcessingResult {
        Complete = 0
    }

    public enum PurchaseFailureReason {
        ProductUnavailable = 2,
        PaymentDeclined = 5
    }

    public interface IPurchasingModule {
    }

    public interface IExtensionProvider {
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class PurchaseEventArgs {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            products.Add(new Product(new ProductDefinition(id)));
            return this;
        }
    }

    public static class FakeStore {
        internal static bool approveNext;

        public static void ApproveNextPurchase() { approveNext = true; }
    }

    public static class UnityPurchasing {
        sealed class Controller : IStoreController, IExtensionProvider {
            internal IStoreListener listener;

            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(string productId) {
                Product p = products.WithID(productId);
                if (p == null) {
                    listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                } else if (FakeStore.approveNext) {
                    FakeStore.approveNext = false;
                    listener.ProcessPurchase(new PurchaseEventArgs(p));
                } else {
                    listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }

        /// <summary>
        /// Answers at once and never fails, unlike Unity IAP, which initializes asynchronously.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            Controller c = new Controller { listener = listener, products = new ProductCollection(builder.products) };
            listener.OnInitialized(c, c);
        }
    }
}
