using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DRARITEC.UI;
using Newtonsoft.Json;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Market
{
	/// <summary>
	/// The "our games" market. It is ready to show once a shop config lists a game: the copy cached
	/// in PlayerPrefs by MarketPanel, or else the one in StreamingAssets. Showing it asks for the
	/// parental check first; when that is passed, the market window opens and its MarketPanel fills
	/// itself from the config. Kept across scenes, like the other services of the start scene.
	/// </summary>
	public class MarketController : SceneObject
	{
		private const string FileName = "shop_config.json";
		private const string MarketWindowName = "MarketWindow";

		private bool _isWaitingForParentalControl;

		[Dependency]
		public UIController UIController { get; set; }

		public event Action NeedParentalControl;

		public bool IsReadyToShowMarket { get; private set; }

		public override void Awake()
		{
			base.Awake();
			DontDestroyOnLoad(gameObject);
		}

		private IEnumerator Start()
		{
			string config;
			if (PlayerPrefs.HasKey(FileName))
			{
				config = PlayerPrefs.GetString(FileName);
			}
			else
			{
				var www = new WWW("file://" + Path.Combine(Application.streamingAssetsPath, FileName));
				yield return www;
				config = www.text;
			}

			Dictionary<string, object> games = null;
			try
			{
				games = JsonConvert.DeserializeObject<Dictionary<string, object>>(config);
			}
			catch (JsonException e)
			{
				Debug.LogWarning("Can't read the shop config: " + e.Message);
			}
			IsReadyToShowMarket = games != null && games.Count > 0;
		}

		/// <summary>
		/// The market opens only through OnParentalControlPassed, after the parental check that
		/// NeedParentalControl asks for.
		/// </summary>
		public void ShowMarket()
		{
			if (!IsReadyToShowMarket)
			{
				return;
			}

			_isWaitingForParentalControl = true;
			if (NeedParentalControl != null)
			{
				NeedParentalControl();
			}
		}

		public void OnParentalControlPassed()
		{
			if (!_isWaitingForParentalControl)
			{
				return;
			}

			_isWaitingForParentalControl = false;
			var window = UIController.OpenWindow(MarketWindowName);
			var marketPanel = window.GetComponentInChildren<MarketPanel>(true);
			marketPanel.Init();
		}
	}
}
