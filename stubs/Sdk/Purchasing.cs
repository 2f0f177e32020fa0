// Stand-in of the Unity IAP (In-App Purchasing) SDK for running the game headless; not the SDK.
// The store starts on the first read of CodelessIAPStoreListener.initializationComplete or .Instance and is initialized on a
// later frame with the game's two products and no receipts. Nothing can be paid: every purchase fails about 1 s of game time
// later with PurchasingUnavailable. Only test code gives a paid receipt, by setting Product.receipt.
//
// Receipt format read by SubscriptionManager (each "..." below is a JSON document inside a JSON string):
//   {"Store": "GooglePlay", "Payload": "{\"json\": \"<purchase>\", \"signature\": \"...\"}"}
//     <purchase> = {"autoRenewing": true|false, "expiryTimeMillis": <ms since 1970-01-01 UTC>, "developerPayload": "<dev>"}
//     <dev>      = {"is_free_trial": true|false, "has_introductory_price_trial": true|false}
//   {"Store": "AppleAppStore" | "AmazonApps" | "MacAppStore", "Payload": "{\"expiryTimeMillis\": <ms>, \"autoRenewing\": true|false, \"is_free_trial\": true|false}"}
//   expiryTimeMillis may be a number or a string of digits. Subscribed = expiry later than DateTime.UtcNow; expired = expiry passed;
//   cancelled = autoRenewing false; free trial = is_free_trial. A missing field gives Result.Unsupported for what needs it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum Result { True, False, Unsupported }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class AmazonApps
    {
        public const string Name = "AmazonApps";
    }

    public static class MacAppStore
    {
        public const string Name = "MacAppStore";
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString, string isoCurrencyCode)
        {
            this.localizedPriceString = localizedPriceString;
            this.isoCurrencyCode = isoCurrencyCode;
        }

        public string localizedPriceString { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        /// <summary>
        /// The setter is public here, unlike Unity IAP, where only the store fills the receipt.
        /// </summary>
        public string receipt { get; set; }
    }

    public class ProductCollection
    {
        readonly Product[] products;

        public ProductCollection(Product[] products)
        {
            this.products = products ?? new Product[0];
        }

        public Product[] all => products;

        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        Dictionary<string, string> GetIntroductoryPriceDictionary();
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        Dictionary<string, string> GetProductJSONDictionary();
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
    {
        public ProductCollection products { get; } = new ProductCollection(new[]
        {
            new Product(new ProductDefinition("com.custom.pickmeup.noads", "com.custom.pickmeup.noads", ProductType.NonConsumable), new ProductMetadata("2.99", "USD"), true),
            new Product(new ProductDefinition("com.custom.pickmeup.vip", "com.custom.pickmeup.vip", ProductType.Subscription), new ProductMetadata("4.99", "USD"), true),
        });

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default(T);
        /// <summary>
        /// Both dictionaries are always empty here, while the real store extensions give
        /// per-product data from the store.
        /// </summary>
        public Dictionary<string, string> GetIntroductoryPriceDictionary() => new Dictionary<string, string>();
        public Dictionary<string, string> GetProductJSONDictionary() => new Dictionary<string, string>();
    }

    public class CodelessIAPStoreListener
    {
        static CodelessIAPStoreListener instance;
        static bool initialized;
        StandInStore store;

        public static bool initializationComplete
        {
            get
            {
                Start();
                return initialized;
            }
        }

        public static CodelessIAPStoreListener Instance
        {
            get
            {
                Start();
                return instance;
            }
        }

        public IStoreController StoreController => store;
        public IExtensionProvider ExtensionProvider => store;

        static void Start()
        {
            if (instance != null) return;
            var listener = new CodelessIAPStoreListener();
            instance = listener;
            EngineHost.Print("[IAP] store starting (stand-in: nothing can be paid)");
            EngineHost.Later(() =>
            {
                if (instance != listener) return;
                listener.store = new StandInStore();
                initialized = true;
                EngineHost.Print("[IAP] store initialized: " + string.Join(", ", listener.store.products.all.Select(p => p.definition.id + " (" + p.definition.type + ")")));
            });
        }

        public void InitiatePurchase(string productId, IAPButton button)
        {
            EngineHost.Print("[IAP] purchase requested: " + productId);
            Product product = store?.products.WithID(productId);
            var reason = store != null && product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PurchasingUnavailable;
            float end = Time.time + 1f;
            Action poll = null;
            poll = () =>
            {
                if (instance != this) return;
                if (Time.time < end)
                {
                    EngineHost.Later(poll);
                    return;
                }
                EngineHost.Print("[IAP] purchase failed: " + productId + ", " + reason);
                if (button != null) button.onPurchaseFailed.Invoke(product, reason);
            };
            EngineHost.Later(poll);
        }
    }

    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();
        Button button;

        void OnEnable()
        {
            button = GetComponent<Button>();
            if (button != null) button.onClick.AddListener(Purchase);
        }

        void OnDisable()
        {
            if (button != null) button.onClick.RemoveListener(Purchase);
            button = null;
        }

        void Purchase()
        {
            CodelessIAPStoreListener.Instance.InitiatePurchase(productId, this);
        }
    }

    public class SubscriptionInfo
    {
        readonly long? expiryMillis;
        readonly bool? autoRenewing;
        readonly bool? freeTrial;

        internal SubscriptionInfo(long? expiryMillis, bool? autoRenewing, bool? freeTrial)
        {
            this.expiryMillis = expiryMillis;
            this.autoRenewing = autoRenewing;
            this.freeTrial = freeTrial;
        }

        long NowMillis => (long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds;

        public Result isSubscribed() => expiryMillis == null ? Result.Unsupported : expiryMillis > NowMillis ? Result.True : Result.False;
        public Result isExpired() => expiryMillis == null ? Result.Unsupported : expiryMillis <= NowMillis ? Result.True : Result.False;
        public Result isCancelled() => autoRenewing == null ? Result.Unsupported : autoRenewing.Value ? Result.False : Result.True;
        public Result isFreeTrial() => freeTrial == null ? Result.Unsupported : freeTrial.Value ? Result.True : Result.False;
    }

    public class SubscriptionManager
    {
        readonly Product product;

        /// <summary>
        /// introJson is ignored here; Unity IAP reads introductory price details from it.
        /// </summary>
        public SubscriptionManager(Product product, string introJson)
        {
            this.product = product;
        }

        /// <summary>
        /// A null, unparsable or unknown-store receipt gives an info whose every answer is
        /// Unsupported, while Unity IAP throws for a null receipt or a store it cannot read.
        /// </summary>
        public SubscriptionInfo getSubscriptionInfo()
        {
            var wrapper = MiniJson.JsonDecode(product?.receipt) as Dictionary<string, object>;
            var store = Field(wrapper, "Store") as string;
            var payload = MiniJson.JsonDecode(Field(wrapper, "Payload") as string) as Dictionary<string, object>;
            if (store == GooglePlay.Name)
            {
                var purchase = MiniJson.JsonDecode(Field(payload, "json") as string) as Dictionary<string, object>;
                var developer = MiniJson.JsonDecode(Field(purchase, "developerPayload") as string) as Dictionary<string, object>;
                return new SubscriptionInfo(Millis(Field(purchase, "expiryTimeMillis")), Field(purchase, "autoRenewing") as bool?, Field(developer, "is_free_trial") as bool?);
            }
            if (store == AppleAppStore.Name || store == AmazonApps.Name || store == MacAppStore.Name)
            {
                return new SubscriptionInfo(Millis(Field(payload, "expiryTimeMillis")), Field(payload, "autoRenewing") as bool?, Field(payload, "is_free_trial") as bool?);
            }
            return new SubscriptionInfo(null, null, null);
        }

        static object Field(Dictionary<string, object> d, string key) => d != null && d.TryGetValue(key, out object v) ? v : null;

        static long? Millis(object value)
        {
            if (value is long l) return l;
            if (value is double d) return (long)d;
            if (value is string s && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long parsed)) return parsed;
            return null;
        }
    }

    public static class MiniJson
    {
        public static object JsonDecode(string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json))
                {
                    return ToObject(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject())
                    {
                        d[p.Name] = ToObject(p.Value);
                    }
                    return d;
                case JsonValueKind.Array:
                    return e.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
