// Stand-in for UnityEngine.Purchasing product types (Unity IAP): products, their definition and store metadata.
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
    public enum ProductType {
        Consumable = 0
    }

    public class ProductDefinition {
        public ProductDefinition(string id) { this.id = id; }

        public string id { get; private set; }
    }

    public class ProductMetadata {
        public string localizedPriceString { get; internal set; }
    }

    public class Product {
        internal Product(ProductDefinition definition) {
            this.definition = definition;
            // Every product gets the same fixed price text, whereas Unity IAP fills it in from the
            // store.
            metadata = new ProductMetadata { localizedPriceString = "$0.99" };
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
    }

    public class ProductCollection {
        readonly List<Product> products;

        internal ProductCollection(List<Product> products) { this.products = products; }

        public Product WithID(string id) { return products.Find(p => p.definition.id == id); }
    }
}
