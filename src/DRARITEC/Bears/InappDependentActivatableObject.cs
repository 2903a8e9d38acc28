/*
 * Switches a sibling ActivatableObject on or off depending on whether the in-app product named by
 * InAppToCheck is owned. Awake subscribes to the purchase manager's success event and caches the
 * component. Start applies the current ownership state once. After that, a successful purchase
 * batch that includes the product applies the purchased state. _isActiveWhenPurchased sets the
 * direction: true shows the object once bought, and false hides it once bought.
 */
using System.Linq;
using DRARITEC.InApp;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class InappDependentActivatableObject : SceneObject
    {
        private ActivatableObject _activableObject;
        [SerializeField] private bool _isActiveWhenPurchased;
        public string InAppToCheck;

        [Dependency]
        public InAppPurchaseManager InAppManager { get; set; }

        public override void Awake()
        {
            base.Awake();
            InAppManager.OnPurchaseSuccessObjs += PurchaseManagerOnPurchaseSuccess;
            _activableObject = GetComponent<ActivatableObject>();
            if (_activableObject == null)
            {
                Debug.LogError("ActivatableObject is not found on this game object");
            }
        }

        private void Purchased()
        {
            if (_isActiveWhenPurchased)
                _activableObject.Activate();
            else
                _activableObject.Deactivate();
        }

        private void DoesntPurchased()
        {
            if (!_isActiveWhenPurchased)
                _activableObject.Activate();
            else
                _activableObject.Deactivate();
        }

        public void Start()
        {
            if (InAppManager.IsPurchased(InAppToCheck))
                Purchased();
            else
                DoesntPurchased();
        }

        private void PurchaseManagerOnPurchaseSuccess(string[] obj)
        {
            if (obj == null)
                return;

            // Only the purchased branch can run from here, so a success batch without this product
            // leaves the state that Start set.
            if (obj.Contains(InAppToCheck))
                Purchased();
        }

        private void OnDestroy()
        {
            // Removes the same handler that Awake added, so the manager keeps no reference to a
            // destroyed object.
            InAppManager.OnPurchaseSuccessObjs -= PurchaseManagerOnPurchaseSuccess;
        }
    }
}
