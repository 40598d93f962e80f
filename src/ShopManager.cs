using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store: registers the database's IAP products with the billing service, buys them and grants
/// a paid product's rewards. A purchase that fails (unpaid, declined) grants nothing.
/// </summary>
public class ShopManager : MonoBehaviour, IStoreListener
{
    private static ShopManager _instance;

    [SerializeField] private GameObject _content;

    private IStoreController _storeController;

    public static ShopManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance();
        GameDatabase.IAPProduct[] products = SaveManager.Instance.Database.IapProducts;
        for (int i = 0; i < products.Length; i++)
        {
            builder.AddProduct(products[i].Id, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Shows or hides the shop.
    /// </summary>
    public void Open(bool open)
    {
        if (_content)
        {
            _content.SetActive(open);
        }

        UIPanel panel = GetComponent<UIPanel>();
        if (panel)
        {
            panel.Open(open);
        }
    }

    /// <summary>
    /// The store's product with that id, or null when the store holds none (or is not ready).
    /// </summary>
    public Product GetProductById(string id)
    {
        if (_storeController == null)
        {
            return null;
        }
        return _storeController.products.WithID(id);
    }

    public void BuyProductID(string productId)
    {
        Product product = GetProductById(productId);
        if (product == null || !product.availableToPurchase)
        {
            Debug.Log("BuyProductID: product not found or not available: " + productId);
            return;
        }

        _storeController.InitiatePurchase(product);
    }

    public void OnInitialized(IStoreController controller)
    {
        _storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    /// <summary>
    /// A paid purchase: grants the product's rewards and, for an offer, marks today's offer
    /// bought.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string id = e.purchasedProduct.definition.id;
        GameDatabase.IAPProduct[] products = SaveManager.Instance.Database.IapProducts;
        for (int i = 0; i < products.Length; i++)
        {
            GameDatabase.IAPProduct product = products[i];
            if (product.Id != id)
            {
                continue;
            }

            for (int r = 0; r < product.Rewards.Length; r++)
            {
                SaveManager.Instance.AddCurrency(product.Rewards[r]);
            }

            if (product.IsOffer)
            {
                SaveManager.Instance.GameData.LastOfferPurchase = PlayFabManager.Instance.Time;
            }

            SaveManager.Instance.Save(true);
            Debug.Log("Purchase complete: " + id);
            break;
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + ", " + failureReason);
    }
}
