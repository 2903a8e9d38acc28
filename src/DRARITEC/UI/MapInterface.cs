/*
 * Runs the world map screen. On start it animates the map buttons in, shows a spaceship arrow on
 * first run that hides after a purchase, and shows the market button once the market is ready,
 * with a parental-control gate. Settings and printing open only after the parental window confirms
 * age. Open sets the banner to the full-version price when online and not purchased, and asks for
 * external storage permission at most once per app run with follow-up dialogs. GotoLoc loads a
 * location, and on first run only the spaceship location is open without the full version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC;
using DRARITEC.Animation;
using DRARITEC.InApp;
using DRARITEC.Market;
using DRARITEC.Permissions;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using DRARITEC.Bears3;
using UnityUi.Localization;

namespace DRARITEC.UI
{
	public class MapInterface : Interface
	{
		[SerializeField]
		private Text _bannerText;
		[SerializeField]
		private GameObject _arrowSpacship;
		[SerializeField]
		private float _delayArrow;
		[SerializeField]
		private List<GameObject> _mapButtons;
		[SerializeField]
		private float _buttonCooldownAppearTime;
		[SerializeField]
		private GameObject _worldMapResetFx;
		[SerializeField]
		private GameObject _ourGamesButton;

		private bool _isGoToLoc = false;
		/// <summary>
		/// Static and cleared when the storage prompt is shown, so later map instances in the same
		/// app run skip it.
		/// </summary>
		private static bool _isShowPremission = true;

		/// <summary>
		/// Set by the settings gate's AgeConfirmed and consumed when that window closes.
		/// </summary>
		private bool _isAgeConfirmed;

		[Dependency]
		public UniAndroidPermission UniAndroidPermission{ get; set;}

		[Dependency]
		public AndroidPermissionHelper AndroidPermissionHelper{ get; set;}
		[Dependency]
		public MarketController MarketController{ get; set;}
		[Dependency]
		public InAppPurchaseManager InAppPurchaseManager{ get; set;}
		[Dependency]
		public UIController UIController{ get; set;}

		/// <summary>
		/// Holds the same type as InAppPurchaseManager; Open uses this one and the other methods
		/// use InAppPurchaseManager.
		/// </summary>
		[Dependency]
		public InAppPurchaseManager InAppManager{ get; set;}
		
		private void Start()
		{

			foreach (var mapButton in _mapButtons)
			{
				// Each map button needs a TweenPosition; enabling it starts the entry animation.
				mapButton.GetComponent<TweenPosition>().enabled = true;
			}
			if (GameMain.FirstRun)
			{
				StartCoroutine(ArrowStart(_delayArrow));
			}
			StartCoroutine(EnableMarketButtonWhenItReady(_ourGamesButton));



		}

		private void OnDestroy()
		{
			// ArrowStart subscribes only on first run, and removing a handler that was never added
			// changes nothing.
			InAppPurchaseManager.OnPurchaseSuccessObjs -= OnPurchaseFinished;
		}

		IEnumerator EnableMarketButtonWhenItReady(GameObject marketButton)
		{
			// Waits until the end of each frame until the market is ready.
			while (!MarketController.IsReadyToShowMarket)
			{
				yield return new WaitForEndOfFrame();
			}
			
			// Each parental-control request opens a new window, and confirming age tells the
			// market the gate was passed.
			MarketController.NeedParentalControl += () =>
			{
				ParentControlWindow wnd = UIController.OpenWindow("ParentControlWindow") as ParentControlWindow;
				wnd.AgeConfirmed += ()=>
				{
					MarketController.OnParentalControlPassed();
				};
			};
			
			marketButton.SetActive(true);
		}

		IEnumerator ArrowStart(float sec)
		{
			yield return new WaitForSeconds(sec);
			_arrowSpacship.SetActive(true);
			// Purchases are watched only after the arrow appears.
			InAppPurchaseManager.OnPurchaseSuccessObjs += OnPurchaseFinished;
		}

		public void ResetSave()
		{
			SceneController.ResetAllScenes();

			// For each active button the sequence waits the cooldown and then spawns the reset
			// effect, so three active buttons with a 0.2 cooldown get effects at 0.2, 0.4 and 0.6
			// seconds after it starts.
			var sequence = DOTween.Sequence();
			foreach (var mapButton in _mapButtons)
			{
				if(!mapButton.activeSelf) continue;
				sequence.AppendInterval(_buttonCooldownAppearTime);
				// The foreach variable is captured per iteration, so each callback uses its own
				// button.
				sequence.AppendCallback(() =>
				{
					var assetFX = Instantiate(_worldMapResetFx.transform);
					// Find looks only at direct children named "ResetFX".
					var toTransform = mapButton.transform.Find("ResetFX");
					assetFX.transform.SetParent(toTransform);
					// Position and scale are reset after reparenting so the effect sits exactly on
					// the marker.
					assetFX.transform.localPosition = Vector3.zero;
					assetFX.transform.localScale = Vector3.one;
				});
			}
		}

		private GameObject GetActiveButton(GameObject button)
		{
			// Checks only the first ActivatableObject under the button.
			if (button.GetComponentInChildren<ActivatableObject>().IsActive)
			{
				return button;
			}

			return null;
		}

		public void ShowPrintWindow(){
			var wnd = UIController.OpenWindow("ParentControlWindow") as ParentControlWindow;
			// Nothing is subscribed if the opened window is not a ParentControlWindow.
			if (wnd == null) return;
			
			wnd.Closed += PrintParentControlWndClosed;
		}
		
		private void PrintParentControlWndClosed(Window wnd){
			var parentControlWnd = wnd as ParentControlWindow; 
			// The print window opens only if age was confirmed by the time the gate closed.
			if (parentControlWnd != null && parentControlWnd.IsAgeConfirmed)
				UIController.OpenWindow("PrintWindow");
		}
		
		public void ShowSettings()
		{
			Audio.SoundExtensions.Play(Audio.Sound.Tap);
			
			var parentControl = UIController.OpenWindow("ParentControlWindow") as ParentControlWindow;
			// Removing first means a window that is already subscribed gets each handler only
			// once.
			parentControl.AgeConfirmed -= IsAgeConfirmed;
			parentControl.Closed -= ParentControlWndClosed;
			
			parentControl.AgeConfirmed += IsAgeConfirmed;
			parentControl.Closed += ParentControlWndClosed;
		}

		public void ShowMarket()
		{
			MarketController.ShowMarket();
		}

		private void IsAgeConfirmed()
		{
			_isAgeConfirmed = true;
		}
		
		private void ParentControlWndClosed(Window wnd)
		{
			// The last window is closed before the flag is read; resetting the flag makes the next
			// gate start unconfirmed.
			UIController.CloseLastWindow();
			if (_isAgeConfirmed)
			{
				_isAgeConfirmed = false;
				UIController.OpenWindow("SettingsWindow");
			}
		}
		
		public override void Open()
		{
			base.Open();
			// The offline text is the default, replaced only when the full version is not bought
			// and there is a connection; "{0}" in the localized text becomes the store price.
			_bannerText.text = Localization.Get("INAPP_BUY_FULLVERSION_NON_INTERNET");
			if (!InAppManager.IsPurchased("Fullversion") && InAppManager.HasInternetConnection())
			{
				var fullVersionPrice = InAppManager.GetProduct("Fullversion").LocalizedPrice;
				_bannerText.text = Localization.Get("INAPP_BUY_FULLVERSION").Replace("{0}",fullVersionPrice);
			}
			
			// The prompt needs the permission missing, no never-ask key, and no earlier prompt
			// this app run.
			if (!UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE)
			    && !AndroidPermissionHelper.NeverAskFor(AndroidPermission.WRITE_EXTERNAL_STORAGE) && _isShowPremission == true)
			{
				_isShowPremission = false;
				string permissionMessage = string.Empty;
				string permissionHeader = string.Empty;
				// Before any denial, the handler offers a second explanation after a plain denial;
				// after one, the never-ask handler points to system settings.
				if (!AndroidPermissionHelper.DidAskForPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE))
				{
					AndroidPermissionHelper.SystemPermissionDialogClosed += AndroidPermissionHelper_SystemPermissionDialogClosed;
					permissionHeader = Localization.Get("PERMISSION_REQUEST_HEADER");
					permissionMessage = Localization.Get("PERMISSION_REQUEST");
				}
				else
				{
					AndroidPermissionHelper.SystemPermissionDialogClosed += AndroidPermissionHelper_NeverAskFor;
					permissionHeader = Localization.Get("PERMISSION_REQUEST_HEADER");
					permissionMessage = Localization.Get("PERMISSION_REQUEST_2");
				}
				
				var dlg = UIController.OpenDialog(permissionHeader, permissionMessage);
				if (dlg != null)
					dlg.Closed += (Window wnd) =>
					{
						var dialog = wnd as Dialog;
						// Only the "OK" button starts the system request.
						if(dialog != null && dialog.Result.PressedButtonName == "OK")
							AndroidPermissionHelper.RequestExternalStoragePermission();
					};
			}
		}

		private void AndroidPermissionHelper_SystemPermissionDialogClosed(PermissionDialogResult res)
		{
			AndroidPermissionHelper.SystemPermissionDialogClosed -= AndroidPermissionHelper_SystemPermissionDialogClosed;
			
			// Only a plain denial leads on; Allowed and AlwaysDenied just end with the handler
			// removed.
			if (res == PermissionDialogResult.Denied)
			{
				var wnd = UIController.OpenDialog(Localization.Get("PERMISSION_REQUEST_HEADER"), Localization.Get("PERMISSION_REQUEST_2"));
				if (wnd != null)
                {
					wnd.Closed += (Window w) =>
					{
						var dialog = w as Dialog;
						if(dialog != null && dialog.Result.PressedButtonName == "OK")
						{
							// The never-ask handler is attached before the second request so a
							// never-ask-again choice leads to the settings dialog.
							AndroidPermissionHelper.SystemPermissionDialogClosed += AndroidPermissionHelper_NeverAskFor;
							AndroidPermissionHelper.RequestExternalStoragePermission();
						}
					};
                }
				return;
			}
		}

		private void AndroidPermissionHelper_NeverAskFor(PermissionDialogResult res)
		{
			AndroidPermissionHelper.SystemPermissionDialogClosed -= AndroidPermissionHelper_NeverAskFor;
			
			// The helper writes the never-ask key before raising the event, so this check sees the
			// latest answer.
			if (Permissions.AndroidPermissionHelper.NeverAskFor(AndroidPermission.WRITE_EXTERNAL_STORAGE))
			{
				UIController.OpenDialog(Localization.Get("PERMISSION_REQUEST_HEADER"), Localization.Get("PERMISSION_SETTINGS"));	
			}
			
		}
		
		public void ShowFullVersionPurchaseWnd()
		{
			if (HasInternetConnection())
			{
				var wnd = UIController.OpenWindow("BuyFullWindow") as BuyFullVersionWindow;
				wnd.SetBuyObject(null);
			}
			else
			{
				UIController.OpenDialog(Localization.Get("MESSAGE_TITLE_NO_INTERNET"),Localization.Get("MESSAGE_NO_INTERNET"));
			}
		}

		public bool HasInternetConnection(){
			// Any reachability other than NotReachable, carrier or local network, counts as
			// online.
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		public void GotoLoc(string nameScene)
		{
			// Once a load starts, later calls on this instance are ignored, because nothing here
			// clears the flag.
			if (_isGoToLoc)
				return;

			// On first run without the full version, only LOC_Spaceship loads; for example
			// "LOC_Forest" would return here.
			if (GameMain.FirstRun)
			{
				if (nameScene != Scenes.LOC_Spaceship.ToString())
				{
					if (!InAppPurchaseManager.IsFullVersion)
						return;
				}
			}
			
			// First run ends as soon as any location is loaded.
			GameMain.FirstRun = false;
			
			_isGoToLoc = true;
			PlayMapToLevel();
			SceneController.LoadScene(nameScene, "from_main", false);
		}

		void PlayMapToLevel()
		{

		}
		
		private void OnPurchaseFinished(string[] objs)
		{
			// The arrow is hidden only when the purchase reports at least one object.
			if (objs != null && objs.Any())
			{
				TurnArrowOff();
			}
		}

		private void TurnArrowOff()
		{
			_arrowSpacship.SetActive(false);
		}
	}
}
