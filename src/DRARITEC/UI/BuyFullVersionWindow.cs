/*
 * Shows a purchase offer window in one of two layouts: the full version alone, or two items with
 * one extra product revealed. It fills the price labels from the store's product list and starts
 * purchases through the injected purchase manager. SetBuyObject picks the layout and records an
 * analytics source, and BuyObject starts a purchase and dims one side with a fader. The manager's
 * callbacks then either close the window on success or fade the faders back out on failure. Start
 * must run before any purchase so these callbacks are subscribed, and they are unsubscribed when
 * the window closes.
 */
using System;
using System.Linq;
using DG.Tweening;
using DRARITEC.IAP;
using DRARITEC.InApp;
using DRARITEC.Bears3.Stats;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DRARITEC.UI
{
    public class BuyFullVersionWindow : Window
    {
        /// <summary>
        /// Seconds taken by every fader color tween, whether fading in or out.
        /// </summary>
        private const float FaderDuration = 0.2f;

        /// <summary>
        /// _leftFader covers the full-version side and _rightFader the other item; BuyObject picks
        /// one by the product id.
        /// </summary>
        [SerializeField]
        private Image _leftFader;
        [SerializeField]
        private Image _rightFader;
        public event Action<string[]> BuyObjectAction;
        /// <summary>
        /// Target color when a fader fades in; fading out always tweens to fully transparent black.
        /// </summary>
        [SerializeField]
        private Color _color;

        /// <summary>
        /// Root of the full-version-only layout; _twoBuyItems is the other layout, whose children
        /// named Team, Track, Pirates and SetAR are switched on one at a time.
        /// </summary>
        [SerializeField]
        private GameObject _fullBuy;
        [SerializeField]
        private GameObject _twoBuyItems;

        [SerializeField]
        private Text _buyFullVersionOneItemText;

        [SerializeField]
        private Text _buyFullVersionText;

        [SerializeField]
        private Text _buyTeam;

        [SerializeField]
        private Text _buyTrack;

        [SerializeField]
        private Text _buyPirates;

        [SerializeField]
        private Text _buySetAR;

        private ButtonListener _currentShape;
        private EventTrigger _downBtn, _upBtn;

        [SerializeField]
        private float _timeOpenParent;

        [SerializeField]
        private Vector2 _beginParent;

        [SerializeField]
        private Vector2 _endParent;

        /// <summary>
        /// Set when SetBuyObject chose the full-version-only layout; BuyObject then skips the
        /// fader.
        /// </summary>
        private bool _onePurchaseItem = false;
        private bool _isPurchased = false;

        [Dependency]
        public InAppPurchaseManager InAppManager { get; set; }

        /// <summary>
        /// Analytics source stored by SetBuyObject and sent with the purchase event in
        /// OnPurchaseSuccessId; a null or empty value blocks that event.
        /// </summary>
        private string _source;

        /// <summary>
        /// True only after a purchase callback reported success, just before the window closes.
        /// </summary>
        public bool IsPurchased
        {
            get { return _isPurchased; }
        }

        public override void Start()
        {
            base.Start();
            // Labels are filled here once, from whatever product list the store holds at that
            // moment.
            UpdateLocalization();

            InAppManager.OnPurchaseSuccessObjs += OnPurchaseEnded;
            InAppManager.OnPurchaseSuccessId += OnPurchaseSuccessId;
            // Unsubscribing on close stops the manager's events from still invoking this window's
            // handlers after it has closed.
            Closing += () =>
            {
                InAppManager.OnPurchaseSuccessObjs -= OnPurchaseEnded;
                InAppManager.OnPurchaseSuccessId -= OnPurchaseSuccessId;
            };
        }

        /// <summary>
        /// Each price label takes the first store product whose id contains the matching keyword.
        /// When offline, or when no product matches, the label gets the no-internet text instead.
        /// Both full-version labels, one per layout, share a single string.
        /// </summary>
        private void UpdateLocalization()
        {
            // Any missing label aborts the whole update, so every label keeps its prefab text.
            if (_buyFullVersionText == null || _buyTeam == null || _buyTrack == null || _buyPirates == null || _buySetAR == null)
            {
                Debug.LogError("Localization text field not found");
                return;
            }

            if (InAppManager.HasInternetConnection())
            {
                var products = IAPManager.Instance.GetProducts();
                // Example: a product whose id contains fullversion matches here, and its
                // LocalizedPrice is formatted into the INAPP_BUY_FULLVERSION template.
                IProduct matchingProduct = products.FirstOrDefault(product => product.Id.Contains("fullversion"));
                string fullVersionText = matchingProduct != null
                        ? UnityUi.Localization.Localization.Format("INAPP_BUY_FULLVERSION", matchingProduct.LocalizedPrice)
                        : UnityUi.Localization.Localization.Get("INAPP_BUY_FULLVERSION_NON_INTERNET");
                _buyFullVersionOneItemText.text = fullVersionText;
                _buyFullVersionText.text = fullVersionText;

                matchingProduct = products.FirstOrDefault(product => product.Id.Contains("track"));
                _buyTrack.text = matchingProduct != null
                        ? UnityUi.Localization.Localization.Format("INAPP_BUY_TRACK", matchingProduct.LocalizedPrice)
                        : UnityUi.Localization.Localization.Get("INAPP_BUY_TRACK_NON_INTERNET");

                matchingProduct = products.FirstOrDefault(product => product.Id.Contains("pirates"));
                _buyPirates.text = matchingProduct != null
                        ? UnityUi.Localization.Localization.Format("INAPP_BUY_PIRATES", matchingProduct.LocalizedPrice)
                        : UnityUi.Localization.Localization.Get("INAPP_BUY_PIRATES_NON_INTERNET");

                matchingProduct = products.FirstOrDefault(product => product.Id.Contains("setar"));
                _buySetAR.text = matchingProduct != null
                        ? UnityUi.Localization.Localization.Format("INAPP_BUY_SETAR", matchingProduct.LocalizedPrice)
                        : UnityUi.Localization.Localization.Get("INAPP_BUY_SETAR_NON_INTERNET");

                matchingProduct = products.FirstOrDefault(product => product.Id.Contains("team"));
                _buyTeam.text = matchingProduct != null
                        ? UnityUi.Localization.Localization.Format("INAPP_BUY_TEAM", matchingProduct.LocalizedPrice)
                        : UnityUi.Localization.Localization.Get("INAPP_BUY_TEAM_NON_INTERNET");
            }
            else
            {
                string fullVersionText = UnityUi.Localization.Localization.Get("INAPP_BUY_FULLVERSION_NON_INTERNET");
                _buyFullVersionOneItemText.text = fullVersionText;
                _buyFullVersionText.text = fullVersionText;
                _buyTrack.text = UnityUi.Localization.Localization.Get("INAPP_BUY_TRACK_NON_INTERNET");
                _buyPirates.text = UnityUi.Localization.Localization.Get("INAPP_BUY_PIRATES_NON_INTERNET");
                _buySetAR.text = UnityUi.Localization.Localization.Get("INAPP_BUY_SETAR_NON_INTERNET");
                _buyTeam.text = UnityUi.Localization.Localization.Get("INAPP_BUY_TEAM_NON_INTERNET");
            }
        }

        /// <summary>
        /// Offers one random product that is neither the full version nor already purchased. At
        /// least one such product must exist: Random.Range(0, 0) returns 0, and indexing an empty
        /// list throws.
        /// </summary>
        public void RandomBuyObject() {
            var allRandomProductIds = IAPManager.Instance.GetProducts()
                                        .Where(product => !product.Id.Contains("fullversion")
                                                            && product.IsPurchased == false)
                                        .Select(product => product.Id).ToList();


            // Integer Random.Range excludes its upper bound, so with 3 candidates the index is 0,
            // 1 or 2.
            var selectRandomProductId = allRandomProductIds[UnityEngine.Random.Range(0, allRandomProductIds.Count)];

            SetBuyObject(selectRandomProductId);
        }

        /// <summary>
        /// A null or empty obj shows the full-version-only layout. Otherwise the first keyword the
        /// id contains, checked in the order team, track, pirates, setar, reveals that item inside
        /// the two-item layout. Each branch sends an Offer_show event and stores the source the
        /// purchase event uses later; an id with none of the keywords changes nothing.
        /// </summary>
        public void SetBuyObject(string obj = null, string sourceParametre = null)
        {
            if (string.IsNullOrEmpty(obj))
            {
                _fullBuy.SetActive(true);
                _twoBuyItems.SetActive(false);
                _onePurchaseItem = true;

                StatSender.Instance.SendEvent("Offer_show", "Full_version", new string[] { "Main_screen" });
                _source = "Main_screen";
            }
            else if (obj.Contains("team"))
            {
                // Only the matching child is switched on; children enabled by earlier calls are
                // not switched off here.
                _twoBuyItems.transform.Find("Team").gameObject.SetActive(true);

                // Without a source no event is sent, and _source becomes null or empty, which
                // later stops OnPurchaseSuccessId from sending the IAP event.
                if (string.IsNullOrEmpty(sourceParametre)) Debug.LogError("Can't sent stat event. Need SourceParametre to send event");
                else StatSender.Instance.SendEvent("Offer_show", StatsUtility.GetEvent("Char", "offer"), new string[] { sourceParametre });
                _source = sourceParametre;
            }
            else if (obj.Contains("track"))
            {
                _twoBuyItems.transform.Find("Track").gameObject.SetActive(true);

                if (string.IsNullOrEmpty(sourceParametre)) Debug.LogError("Can't sent stat event. Need SourceParametre to send event");
                else StatSender.Instance.SendEvent("Offer_show", StatsUtility.GetEvent("Track", "offer"), new string[] { sourceParametre });
                _source = sourceParametre;
            }
            else if (obj.Contains("pirates"))
            {
                _twoBuyItems.transform.Find("Pirates").gameObject.SetActive(true);

                if (string.IsNullOrEmpty(sourceParametre)) Debug.LogError("Can't sent stat event. Need SourceParametre to send event");
                else StatSender.Instance.SendEvent("Offer_show", StatsUtility.GetEvent("Pirate", "offer"), new string[] { sourceParametre });
                _source = sourceParametre;
            }
            else if (obj.Contains("setar"))
            {
                _twoBuyItems.transform.Find("SetAR").gameObject.SetActive(true);
                // The AR set offer always uses the fixed AR_items_tapped source and ignores
                // sourceParametre.
                StatSender.Instance.SendEvent("Offer_show", StatsUtility.GetEvent("AR", "offer"), new string[] { "AR_items_tapped" });
                _source = "AR_items_tapped";
            }

        }

        /// <summary>
        /// Starts a purchase; if the manager does not start it, nothing else changes. In the
        /// two-item layout the side being bought is then faded in until a callback arrives: the
        /// full-version id dims the left side, and any other id dims the right.
        /// </summary>
        public void BuyObject(string obj)
        {
            bool isSuccessful = InAppManager.Purchase(obj);
            if (isSuccessful == false)
            {
                return;
            }
            if (_onePurchaseItem)
            {
                return;
            }

            bool isLeft = obj.Contains("com.fenbemex.bears3.fullversion");
            FadeFader(isLeft ? _leftFader : _rightFader, true);
        }

        /// <summary>
        /// Fading in activates the image before tweening to _color, so the tween is visible. Fading
        /// out tweens to transparent and deactivates the image only when the tween completes.
        /// Example: with the 0.2 s duration the fader goes inactive 0.2 s after a fade-out starts.
        /// </summary>
        private void FadeFader(Image fader, bool fadeIn)
        {
            if (fadeIn)
            {
                fader.gameObject.SetActive(true);
            }
            Tweener t = fader.DOColor(fadeIn ? _color : new Color(0, 0, 0, 0), FaderDuration);
            if (!fadeIn)
            {
                t.OnComplete(() =>
                {
                    fader.gameObject.SetActive(false);
                });
            }
        }

        /// <summary>
        /// A null product array from the manager means the purchase failed; any non-null array,
        /// even an empty one, counts as success.
        /// </summary>
        private void OnPurchaseEnded(string[] objs)
        {
            if (objs == null) { OnPurchaseFailed(); }
            else { OnPurchaseSuccess(); }
        }

        private void OnPurchaseSuccess()
        {
            _isPurchased = true;
            Close();
        }

        /// <summary>
        /// Both sides fade out because the window does not track which one was faded in; fading an
        /// already hidden fader only tweens its color.
        /// </summary>
        private void OnPurchaseFailed() {
            FadeFader(_leftFader, false);
            FadeFader(_rightFader, false);
        }

        /// <summary>
        /// Sends the IAP analytics event only when the id maps to a purchase parameter and
        /// SetBuyObject stored a source; otherwise it logs an error and sends nothing.
        /// </summary>
        private void OnPurchaseSuccessId(string purchaseId) {
            var purchaseParametre = StatsUtility.GetPurchaseParametre(purchaseId);

            if (string.IsNullOrEmpty(purchaseParametre) || string.IsNullOrEmpty(_source))
            {
                Debug.LogError("Can't send purchase event. Incorrect parametres.");
                return;
            }

            StatSender.Instance.SendEvent("IAP", purchaseParametre, new string[] { _source });
        }
    }
}
