/*
 * Picks one special offer per day and shows it as a purchasable panel with a countdown to the end
 * of the day. Start draws the offer from the database's offer products with a seed built from the
 * server day plus a saved seed, so launches on the same day land on the same offer as long as the
 * offer list and the saved seed stay the same. ShowOffer and Buy both do nothing once the stored
 * last offer purchase is on or after the current date, and in that same state Update swaps the
 * countdown for a placeholder. Visibility is driven through the CanvasGroup and, when present, the
 * UIPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class OfferPanel : MonoBehaviour
{
    /// <summary>
    /// Offer chosen in Start; ShowOffer and Buy read its Id and Icon, so both expect Start to have
    /// run first.
    /// </summary>
    private GameDatabase.IAPProduct _iap;

    /// <summary>
    /// Store product looked up by the offer's Id in ShowOffer; it supplies the localized price
    /// string.
    /// </summary>
    private Product _product;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Text _description;

    [SerializeField]
    private Text _price;

    [SerializeField]
    private Image _currentOfferButtonIcon;

    [SerializeField]
    private Text _timeLeft;

    [SerializeField]
    private GameObject _counterContainer;

    private CanvasGroup _canvas;

    private string _text;

    /// <summary>
    /// Shown in place of the countdown once today's offer has been bought.
    /// </summary>
    private readonly string _noTimeText = "--:--:--";

    /// <summary>
    /// Second last written to _timeLeft, so Update rebuilds the string once per second instead of
    /// every frame.
    /// </summary>
    private int _previousSec;

    private UIPanel _uiPanel;

    private void Awake()
    {
        // Both components come from this same GameObject; _canvas is used without a check, while
        // _uiPanel is optional.
        _canvas = GetComponent<CanvasGroup>();
        _uiPanel = GetComponent<UIPanel>();
    }

    private void Start()
    {
        var seed = PlayFabManager.Instance.Time.Day + SaveManager.Instance.Setup.SpecialOfferSeed;
        // The global Random state is saved here and restored after the pick, so seeding for the
        // offer does not change the random values drawn elsewhere.
        var state = Random.state;

        var availableOffers = new List<GameDatabase.IAPProduct>();
        for (int i = 0; i < SaveManager.Instance.Database.IapProducts.Length; i++)
        {
            var iap = SaveManager.Instance.Database.IapProducts[i];
            if (iap.IsOffer)
                availableOffers.Add(iap);
        }

        Random.InitState(seed);
        _iap = availableOffers[Random.Range(0, availableOffers.Count)];
        Random.state = state;

        if (_currentOfferButtonIcon)
        {
            _currentOfferButtonIcon.sprite = _iap.Icon;
        }

        // The panel starts hidden; only ShowOffer makes it visible.
        Close();
    }

    public void ShowOffer()
    {
        print($"Last purchase: {SaveManager.Instance.GameData.LastOfferPurchase}, current date: {PlayFabManager.Instance.Time.Date}");
        // The offer counts as used for the day while the last purchase date is not earlier than
        // the current date.
        if (SaveManager.Instance.GameData.LastOfferPurchase >= PlayFabManager.Instance.Time.Date)
        {
            print("Must wait until new offer. Cancelling");
            return;
        }

        _product = ShopManager.Instance.GetProductById(_iap.Id);
        // When the shop manager returns no product for this Id, the panel stays hidden.
        if (_product == null)
        {
            print("No product to show. Cancelling...");
            return;
        }

        _canvas.alpha = 1;
        // Makes the panel visible and clickable; Close reverses all three settings.
        _canvas.blocksRaycasts = _canvas.interactable = true;

        _icon.sprite = _iap.Icon;
        _description.text = _iap.Description;
        _price.text = _product.metadata.localizedPriceString;

        if (_uiPanel)
        {
            _uiPanel.Open(true);
        }
    }

    public void Buy()
    {
        // You can not buy the same offer twice today. Next day a new offer will be available
        if (SaveManager.Instance.GameData.LastOfferPurchase >= PlayFabManager.Instance.Time.Date)
        {
            return;
        }
        // Opens the shop, passes the purchase to it by the offer's Id, then hides this panel.
        ShopManager.Instance.Open(true);
        ShopManager.Instance.BuyProductID(_iap.Id);
        Close();
    }

    public void Close()
    {
        _canvas.alpha = 0;
        _canvas.blocksRaycasts = _canvas.interactable = false;

        if (_uiPanel)
        {
            _uiPanel.Open(false);
        }
    }

    private void Update()
    {
        if (_timeLeft)
        {
            // Compares against the date part only, so any purchase dated today or later hides the
            // counter.
            if (SaveManager.Instance.GameData.LastOfferPurchase >= PlayFabManager.Instance.Time.Date.Date)
            {
                _timeLeft.text = _noTimeText;
                if (_counterContainer)
                {
                    _counterContainer.SetActive(false);
                }
            }
            else
            {
                if (_counterContainer)
                {
                    _counterContainer.SetActive(true);
                }
                // DayTimeLeft is treated as seconds; only the Hours, Minutes and Seconds
                // components are displayed.
                var timeLeft = System.TimeSpan.FromSeconds(GameManager.Instance.DayTimeLeft);
                int hours = timeLeft.Hours;
                int min = timeLeft.Minutes;
                int sec = timeLeft.Seconds;

                if (_previousSec != sec)
                {
                    // Each branch pads whichever of hours, minutes and seconds is below 10 with a
                    // leading zero. For example, 5h 3m 7s gives 05:03:07, and 12h 4m 30s falls to
                    // the minutes branch and gives 12:04:30.
                    if (hours < 10 && min < 10 && sec < 10)
                    {
                        _text = "0" + hours + ":0" + min + ":0" + sec;
                    }
                    else if (hours < 10 && min < 10)
                    {
                        _text = "0" + hours + ":0" + min + ":" + sec;
                    }
                    else if (hours < 10 && sec < 10)
                    {
                        _text = "0" + hours + ":" + min + ":0" + sec;
                    }
                    else if (hours < 10)
                    {
                        _text = "0" + hours + ":" + min + ":" + sec;
                    }
                    else if (min < 10)
                    {
                        _text = hours + ":0" + min + (sec < 10 ? ":0" : ":") + sec;
                    }
                    else if (sec < 10)
                    {
                        _text = hours + ":" + min + ":0" + sec;
                    }
                    else
                    {
                        _text = hours + ":" + min + ":" + sec;
                    }
                    _timeLeft.text = _text;
                    _previousSec = sec;
                }
            }
        }
    }
}
