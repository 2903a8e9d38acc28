/*
 * Wraps the IAPManager singleton for five non-consumable store products and maps them to
 * purchasable in-game objects. Init loads a table of object names and purchase identifiers,
 * subscribes to IAPManager events, registers the products and caches the product list.
 * UpdateProducts refreshes that cache after init, purchases and restores. Ownership queries read
 * the cache and the table, and owning the full version unlocks everything. Results go out through
 * OnPurchaseSuccessObjs as the names of unlocked objects, or null on cancel or failure, and a
 * parental-control window can hold a transaction until it is confirmed or cancelled.
 */
using System;
using System.Linq;
using DRARITEC.InAppPurchase;
using DRARITEC.UI;
using DRARITEC.IAP;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityUi.Localization;

namespace DRARITEC.InApp
{
    public class InAppPurchaseManager : SceneObject
    {
        public const string IdFullVersion = "com.fenbemex.bears3.fullversion";
        public const string IdPirates = "com.fenbemex.bears3.pirates";
        public const string IdTrack = "com.fenbemex.bears3.track";
        public const string IdTeam = "com.fenbemex.bears3.team";
        public const string IdAr = "com.fenbemex.bears3.setar";

        /// <summary>
        /// _inAppInfos is filled by LoadInApp. _products is the cached IAPManager list and is null
        /// until Init runs.
        /// </summary>
        private InAppInfo[] _inAppInfos;
        private IProduct[] _products;

        private string appId = "39";
        private const string ParentControllWindowName = "ParentControlWindowSmall";
        private const string PublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        private readonly string InAppInfo = "Config/Generated/InAppInfo";

        private const float EmergencyTime = 60f;

        /// <summary>
        /// OnPurchaseSuccessId starts with an empty handler, so it can be invoked without a null
        /// check. OnPurchaseSuccessObjs has no such handler and is checked before each call.
        /// </summary>
        public event Action<string> OnPurchaseSuccessId = delegate { };
        public event Action<string[]> OnPurchaseSuccessObjs;

        /// <summary>
        /// Both injected properties have the same type. The restore dialog goes through
        /// UIController, and most other calls go through UiController.
        /// </summary>
        [Dependency]
        public UIController UIController { private get; set; }
        [Dependency]
        public UIController UiController { private get; set; }
        public bool IsFullVersion {
            get {
                // Resolved by GetProduct's substring match on the enum name fullversion.
                bool isPurchased = GetProduct(InApps.fullversion.ToString()).IsPurchased;
                return isPurchased;
            }
        }

        public IProduct CurrentProduct { get; set; }

        public override void Awake()
        {
            base.Awake();
            // The object survives scene loads, so the subscriptions made in Init outlive scene
            // changes.
            DontDestroyOnLoad(gameObject);
        }

        public bool Inited { get { return IAPManager.Instance.Inited; } }
        public bool PurchaseInProgress { get { return IAPManager.Instance.PurchaseInProgress; } }

        public void Init()
        {
            // The table has to be loaded first because every ownership check reads _inAppInfos.
            LoadInApp();

            Debug.Log("Init IAPManager");
            IAPManager.Instance.InitSucceeded += InitSucceeded;
            IAPManager.Instance.InitFailed += InitFailed;
            IAPManager.Instance.PurchaseSucceeded += PurchaseSucceeded;
            IAPManager.Instance.PurchaseCanceled += PurchaseCanceled;
            IAPManager.Instance.PurchaseFailed += PurchaseFailed;
            IAPManager.Instance.RestoreSucceeded += RestoreSucceeded;
            IAPManager.Instance.RestoreFailed += RestoreFailed;
            IAPManager.Instance.NeedParentalControl += NotifyNeedParentalControl;

            ProductInfo[] ps = new ProductInfo[] {
                new ProductInfo(IdFullVersion, ProductType.NonConsumable),
                new ProductInfo(IdTrack, ProductType.NonConsumable),
                new ProductInfo(IdPirates, ProductType.NonConsumable),
                new ProductInfo(IdAr, ProductType.NonConsumable),
                new ProductInfo(IdTeam, ProductType.NonConsumable)
            };

            IAPManager.Instance.Init(appId, new PurchaseTimeProvider(), ps);

            // The product list is read here and read again when InitSucceeded fires.
            UpdateProducts();
        }

        void NotifyNeedParentalControl(bool isPromo)
        {
            // Confirming the age resumes the pending store transaction behind a loading indicator,
            // and failing the check cancels it.
            ParentControlWindow pw = UIController.OpenWindow(ParentControllWindowName) as ParentControlWindow;
            pw.AgeConfirmed += ParentControlWndOnAgeConfirmed;
            pw.AgeFailed += ParentControlWndOnAgeFailed;
            pw.ShowParentalControl();
        }

        void ParentControlWndOnAgeFailed()
        {
            IAPManager.Instance.CancelTransaction();
        }

        void ParentControlWndOnAgeConfirmed()
        {
            UIController.ShowLoadingCircle();
            IAPManager.Instance.ContinueTransaction();
        }

        public IProduct GetProduct(string prodId)
        {
            // Only the query is lowercased, and it is matched as a substring of each product id,
            // so "Pirates" finds the product whose id contains "pirates". Returns the first match,
            // or null.
            return _products.FirstOrDefault(p => p.Id.Contains(prodId.ToLower()));
        }

        public bool IsAllPurchased(string prodId)
        {
            IProduct product = GetProduct(prodId);
            return product.IsPurchased;
        }

        public bool IsAnythingPurchased()
        {
            return _products.Any(p => p.IsPurchased);
        }

        public bool IsPurchased(string purchaseName)
        {

            // Owning the full version answers true for every name.
            if (GetProduct(InApps.fullversion.ToString()).IsPurchased)
                return true;

            // Asking about fullversion itself answers true once every other InApps value except
            // setar is owned.
            if (purchaseName.ToLower() == InApps.fullversion.ToString())
            {
                foreach (InApps inApp in Enum.GetValues(typeof(InApps)))
                {
                    if (inApp == InApps.fullversion)
                        continue;

                    if (inApp == InApps.setar)
                        continue;

                    if (!(GetProduct(inApp.ToString()).IsPurchased))
                        return false;
                }

                return true;
            }

            // An object with no row in the table counts as free and returns true. An identifier
            // that matches no product returns false.
            string idendificator = GetPurchaseIdendificator(purchaseName);
            if (string.IsNullOrEmpty(idendificator))
                return true;

            IProduct product = _products.FirstOrDefault(p => p.Id.Contains(idendificator.ToLower()));
            if (product != null)
                return product.IsPurchased;

            return false;
        }

        private bool IsPurchasedById(string id)
        {
            // Picks the first row whose identifier is contained in the lowercased id and checks
            // that row's object. An id that matches no row counts as purchased.
            InAppInfo info = _inAppInfos.FirstOrDefault(iai => id.ToLower().Contains(iai.PurchaseIdendificator));
            return info == null || IsPurchased(info.PurchaseObj);
        }

        public bool IsPurchased(IProduct currentProduct)
        {
            IProduct product = _products.FirstOrDefault(p => p.Id.Equals(currentProduct.Id));
            if (product != null)
                return product.IsPurchased;

            return false;
        }

        public bool Purchase(string purchaseName)
        {
            // An item that is already owned starts no purchase and returns false, but the
            // owned-object list is broadcast again.
            if (IsPurchasedById(purchaseName))
            {
                UpdatePurchaseObjs(); // ensure characters in case of inconsistend state
                return false;
            }

            UiController.ShowLoadingCircle();
            IProduct product = GetProduct(purchaseName);
            return Purchase(product);
        }

        public bool Purchase(IProduct product)
        {
            Debug.Log("Purchasing: " + product.Id);
            // True only means a purchase was launched. The outcome arrives later through
            // PurchaseSucceeded, PurchaseCanceled or PurchaseFailed.
            if (IAPManager.Instance.Inited)
            {
                IAPManager.Instance.LaunchPurchase(product);
                return true;
            }

            UiController.HideLoadingCircle();
            if (UiController.GameIsLoad)
            {
                UiController.OpenDialog(Localization.Get("MESSAGE_TITLE_NO_INTERNET"), Localization.Get("PURCHASE_FAILED"));
            }

            return false;
        }

        public void RestorePurchases(Action callback)
        {
            UiController.ShowLoadingCircle();

            // callback runs as soon as RestorePurchases returns, not from RestoreSucceeded or
            // RestoreFailed.
            if (IAPManager.Instance.Inited && !IAPManager.Instance.RestoreInProgress)
            {
                IAPManager.Instance.RestorePurchases();
                callback();
            }
            else
            {
                // Something go wrong
                UiController.HideLoadingCircle();
                UiController.OpenDialog(Localization.Get("MESSAGE_TITLE_NO_INTERNET"), Localization.Get("MESSAGE_NO_INTERNET"));
            }
        }

        public bool HasInternetConnection()
        {
            // Reachability only tells whether a network route exists, not whether the store itself
            // answers.
            return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || 
                Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public void OnDestroy()
        {
            // The init handlers are not removed here because InitSucceeded and InitFailed remove
            // them themselves.
            if (Inited)
            {
                IAPManager.Instance.PurchaseSucceeded -= PurchaseSucceeded;
                IAPManager.Instance.PurchaseCanceled -= PurchaseCanceled;
                IAPManager.Instance.PurchaseFailed -= PurchaseFailed;
                IAPManager.Instance.RestoreSucceeded -= RestoreSucceeded;
                IAPManager.Instance.RestoreFailed -= RestoreFailed;
            }
        }

        private void LoadInApp()
        {
            // The path comes from the InAppInfo string field, not from the type of the same name.
            TextAsset txtAsset = Resources.Load(InAppInfo) as TextAsset;
            System.IO.StringReader reader = new System.IO.StringReader(txtAsset.text);

            using (reader)
            {
                // The first line is read and discarded as a header. Each later line needs at least
                // two semicolon-separated fields, object name then identifier, and extra fields
                // are ignored. For example, "Ship;pirates" gives PurchaseObj "Ship" and identifier
                // "pirates".
                string line = reader.ReadLine();
                var arr = new System.Collections.Generic.List<InAppInfo>();
                while ((line = reader.ReadLine()) != null)
                {
                    var parseStr = line.Split(';');
                    arr.Add(
                        new InAppInfo()
                        {
                            PurchaseObj = parseStr[0],
                            PurchaseIdendificator = parseStr[1]
                        });
                }
                _inAppInfos = arr.ToArray();
            }
        }

        public bool IsPurchasableObjectAvailable(string objectName)
        {
            // Available when the full version is owned or the object has no row in the table.
            // Otherwise it is available when any of its rows names an owned product.
            if (GetProduct(InApps.fullversion.ToString()).IsPurchased ||
                _inAppInfos.All(iapp => iapp.PurchaseObj != objectName))
                return true;

            return _inAppInfos.Where(inApp => inApp.PurchaseObj == objectName).Select(inApp => IsAllPurchased(inApp.PurchaseIdendificator)).Any(isPurchasing => isPurchasing);
        }

        public string GetPurchaseIdendificator(string purchaseObj)
        {
            // Only the first matching row counts, and null means the object is not sold.
            InAppInfo obj = _inAppInfos.FirstOrDefault(inApp => inApp.PurchaseObj == purchaseObj);
            if (obj != null)
                return obj.PurchaseIdendificator;
            return null;
        }

        private void InitSucceeded()
        {
            Debug.Log("Init IAPManager Succeeded");
            // Both init handlers remove both init events, so an Init call handles only its first
            // outcome.
            IAPManager.Instance.InitSucceeded -= InitSucceeded;
            IAPManager.Instance.InitFailed -= InitFailed;
            UpdateProducts();
        }

        private void InitFailed()
        {
            Debug.LogError("Init IAPManager Failed");
            IAPManager.Instance.InitSucceeded -= InitSucceeded;
            IAPManager.Instance.InitFailed -= InitFailed;
            // Init is called again by name after 10 seconds, which reloads the table and registers
            // the products again.
            Invoke("Init", 10);
        }

        private void PurchaseSucceeded(IProduct product)
        {
            Debug.Log("Purchase succeeded: " + product);
            UpdateProducts();
            UiController.HideLoadingCircle();
            // Without a subscriber to OnPurchaseSuccessObjs, no object list is built and
            // OnPurchaseSuccessId is not raised either.
            if (OnPurchaseSuccessObjs != null)
            {
                // Takes the part after the last dot, e.g. "com.fenbemex.bears3.pirates" gives
                // "pirates", and matches it against the CSV identifiers.
                string prodId = product.Id.Substring(product.Id.LastIndexOf(".") + 1);

                // A fullversion suffix unlocks every object in the table. Otherwise the rows
                // chosen are those whose lowercased identifier contains the suffix.
                string[] arr = prodId.Contains("fullversion") ?
                    _inAppInfos.Select(p => p.PurchaseObj).ToArray() :
                    _inAppInfos.Where(inApp => inApp.PurchaseIdendificator.ToLower().Contains(prodId)).Select(p => p.PurchaseObj).ToArray();

                OnPurchaseSuccessId(product.Id);
                OnPurchaseSuccessObjs(arr);
            }
        }

        private void PurchaseCanceled(IProduct product)
        {
            Debug.Log("Purchase cancel. Product: " + product.Id);
            UiController.HideLoadingCircle();
            if (OnPurchaseSuccessObjs != null)
            {
                // Cancel and failure both send null, so a null array means nothing was unlocked.
                OnPurchaseSuccessObjs(null);
            }
        }

        private void PurchaseFailed(IProduct product)
        {
            Debug.Log("Purchase failed. Product: " + product.Id);
            UiController.HideLoadingCircle();
            if (UiController.GameIsLoad)
            {
                UiController.OpenDialog(Localization.Get("MESSAGE_TITLE_NO_INTERNET"), Localization.Get("PURCHASE_FAILED"));
            }

            if (OnPurchaseSuccessObjs != null)
            {
                OnPurchaseSuccessObjs(null);
            }
        }

        private void RestoreSucceeded()
        {
            RestoreFinished(true);
        }

        private void RestoreFailed()
        {
            RestoreFinished(false);
        }

        private void RestoreFinished(bool success)
        {
            Debug.Log(success ? "Restore finished successfully" : "Restore failed");

            UiController.HideLoadingCircle();
            // This dialog goes through UIController, while the loading circle goes through
            // UiController.
            UIController.OpenDialog(Localization.Get("RESTORE_TITLE"),
                Localization.Get(success ? "RESTORE_INAPP_SUCCESS" : "RESTORE_INAPP_ERROR"));
            // The owned list is broadcast again whether or not the restore succeeded.
            UpdatePurchaseObjs();
        }

        private void UpdateProducts()
        {
            _products = IAPManager.Instance.GetProducts().ToArray();
        }

        private void UpdatePurchaseObjs()
        {
            UpdateProducts();
            IProduct[] purchased = _products.Where(p => p.IsPurchased).ToArray();

            // Null when nothing is owned. Every object is listed when the full version id matches
            // exactly, unlike the substring matching used elsewhere. Otherwise the list holds
            // objects whose identifier appears, ignoring case, inside an owned product id; an
            // owned "...pirates" product selects the rows with identifier "pirates".
            string[] arr = !purchased.Any()
                ? null
                : (purchased.Any(p => p.Id == IdFullVersion)
                    ? _inAppInfos.Select(p => p.PurchaseObj).ToArray()
                    : _inAppInfos
                        .Where(info => purchased.Any(p => p.Id.ToLower().Contains(info.PurchaseIdendificator.ToLower())))
                        .Select(info => info.PurchaseObj)
                        .ToArray());

            if (OnPurchaseSuccessObjs != null)
            {
                OnPurchaseSuccessObjs(arr);
            }
        }
    }
}
