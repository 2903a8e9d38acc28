using System;
using UnityEngine;

namespace QuaroLor
{
	/// <summary>
	/// The ads module's entry point (Instance). It sits on one object with the ad network
	/// (IExternalAdvertisingNetwork) and the game's parental control (IParentalControl). A banner
	/// asked for is the next of the game's own promotions when any are set: it is shown through
	/// a banner view made from _bannerViewPrefab and reported by BannerShownRef, and a click opens
	/// its link only past the parental check (InternetNotReachable instead when there is no
	/// connection). Without promotions the ad network shows an ad if it has one.
	/// </summary>
	public class QuaroLorMain : MonoBehaviour
	{
		/// <summary>
		/// One of the game's own promotions: its id, the picture shown and the link it opens.
		/// </summary>
		[Serializable]
		public class Promo
		{
			public string Id;
			public Texture2D Picture;
			public string Url;
		}

		[SerializeField]
		private GameObject _bannerViewPrefab;

		[SerializeField]
		private Promo[] _promos = new Promo[0];

		public static QuaroLorMain Instance { get; private set; }

		public event Action InternetNotReachable;

		public event Action<string, GameObject> BannerShownRef;

		private IExternalAdvertisingNetwork _network;
		private IParentalControl _parentalControl;
		private int _nextPromo;
		private Promo _clickedPromo;
		private Action _onAdClosed;

		private void Awake()
		{
			Instance = this;
		}

		private void Start()
		{
			// Looked up here rather than in Awake, so the order in which the components were added
			// to this object does not matter.
			_network = GetComponent<IExternalAdvertisingNetwork>();
			_parentalControl = GetComponent<IParentalControl>();
			_network.Closed += AdClosed;
			_parentalControl.AgeConfirmed += AgeConfirmed;
			_network.Init();
		}

		/// <summary>
		/// onClosed (may be null) runs once the banner or ad is closed, or at once when nothing
		/// can be shown.
		/// </summary>
		public void ShowBannerIfPossible(Action onClosed)
		{
			if (_promos.Length > 0)
			{
				ShowPromo(_promos[_nextPromo++ % _promos.Length], onClosed);
				return;
			}

			if (_network.TryToShowAd())
			{
				Debug.Log("[QuaroLor] banner asked: an ad of the network is shown");
				_onAdClosed = onClosed;
				return;
			}

			Debug.Log("[QuaroLor] banner asked: nothing to show");
			if (onClosed != null)
			{
				onClosed();
			}
		}

		private void ShowPromo(Promo promo, Action onClosed)
		{
			GameObject banner = Instantiate(_bannerViewPrefab);
			IBannerView view = banner.GetComponent<IBannerView>();
			view.BannerClicked += () =>
			{
				view.Hide();
				_clickedPromo = promo;
				_parentalControl.ShowParentalControl();
				if (onClosed != null)
				{
					onClosed();
				}
			};
			view.CloseClicked += () =>
			{
				view.Hide();
				if (onClosed != null)
				{
					onClosed();
				}
			};
			view.Show(promo.Picture);
			Debug.Log("[QuaroLor] banner " + promo.Id + " shown");
			if (BannerShownRef != null)
			{
				BannerShownRef(promo.Id, banner);
			}
		}

		private void AgeConfirmed()
		{
			if (_clickedPromo == null)
			{
				return;
			}

			Promo promo = _clickedPromo;
			_clickedPromo = null;
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				if (InternetNotReachable != null)
				{
					InternetNotReachable();
				}
				return;
			}
			Application.OpenURL(promo.Url);
		}

		private void AdClosed()
		{
			Action onClosed = _onAdClosed;
			_onAdClosed = null;
			if (onClosed != null)
			{
				onClosed();
			}
		}
	}
}
