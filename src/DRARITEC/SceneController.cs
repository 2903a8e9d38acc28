/*
 * Moves the game between Unity scenes and saves and restores each scene's state. LoadScene drops a
 * request while another load is running, may send a location stat, blocks touch and raises
 * OnBeforeLoad. SaveSceneDelay then saves the scene being left, shows a fader and loads the target
 * scene once the fader finishes. SceneLoaded and OnLevelLoaded restore state, open the map or
 * gameplay interface, may show a banner, and turn touch back on after two seconds. _levelLoading
 * and the _levelLoadingRelax frame countdown stop the quit-time save from running during a load or
 * just after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Bears3;
using DRARITEC.Bears3.Stats;
using DRARITEC.Hint;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.State;
using DRARITEC.UI;
using QuabeVia.UserInput;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using DRARITEC.InApp;

namespace DRARITEC
{
	public class SceneController : SceneObject
	{
		/// <summary>
		/// PlayerPrefs key holding the save index last seen; Awake compares it with
		/// GameMain.IndexSave.
		/// </summary>
		private const string IndexSave = "IndexSave";
		private const string KeyMainSceneCount = "Bears3MainSceneCount";
		private const string KeyMainSceneFirstTimeFromSpace = "BearsMainSceneFirstTimeFromSpace";
		/// <summary>
		/// When something has been purchased, only every third qualifying entry to the Main scene
		/// shows a banner; see IsSceneMainCountMax.
		/// </summary>
		private const int MaxMainSceneCount = 3;

		public UnityEvent BeforeSaveEvent;
		/// <summary>
		/// Static, so its subscribers are shared by every instance; it is raised before each scene
		/// change and when the application quits.
		/// </summary>
		public static event Action OnBeforeLoad;

		private string _currentScene;
		private bool _isLoadFromStart;
		/// <summary>
		/// Set from the start of LoadScene until OnLevelLoaded, so a second request made while a
		/// load is running is dropped.
		/// </summary>
		private bool _isLoadNewScene;

		[SerializeField]
		private bool _levelLoading;
			
		[SerializeField]
		private int _levelLoadingRelax;

		/// <summary>
		/// Scenes whose state StateSerializer saves and restores; Awake passes this list to
		/// StateSerializer.Init.
		/// </summary>
		private readonly List<string> _gameplayScenes = new List<string>
		{
			"LOC_Spaceship",
			"LOC_Space",
			"LOC_Pirates",
			"LOC_Track",
			"LOC_AR17",
			"LOC_ARKIT"
		};

		/// <summary>
		/// SaveScene and TrySaveState never save the scenes listed here.
		/// </summary>
		private readonly List<string> _unsavableScenes = new List<string>
		{
			"LOC_ARKIT"
		};

		public event Action IsSceneLoaded;
		public event EventHandler SceneChangedEvent;

		[Dependency] 
		public UIController UIController { get; set; }
		
		[Dependency] 
		public TouchController TouchController { get; set; }

		[Dependency]
		public IStateSerializer StateSerializer { private get; set; }

		[Dependency]
		public BannerController BannerController { get; set; }

		[Dependency]
		public InAppPurchaseManager InAppPurchaseManager { get; set; }

		public string CurrentScene => _currentScene;
		
		/// <summary>
		/// Returns true only the first time it is ever read, because that read writes the
		/// PlayerPrefs key; every later read returns false.
		/// </summary>
		private bool IsMainSceneFirstTimeFromSpace
		{
			get
			{
				if (PlayerPrefs.HasKey(KeyMainSceneFirstTimeFromSpace))
				{
					return false;
				}
				PlayerPrefs.SetInt(KeyMainSceneFirstTimeFromSpace, 1);
				PlayerPrefs.Save();
				return true;
			}
		}

		public override void Awake()
		{
			base.Awake();
			DontDestroyOnLoad(this);

			StateSerializer.Init(_gameplayScenes);

			// A stored index that differs from GameMain.IndexSave, or is missing and read as -1,
			// wipes all saved scene state and stores the new index.
			var index = PlayerPrefs.GetInt(IndexSave, -1);
			if (index != GameMain.IndexSave)
			{
				StateSerializer.Reset();
				PlayerPrefs.SetInt(IndexSave, GameMain.IndexSave);
				PlayerPrefs.Save();
			}
		}
		
		public void LoadStartScene()
		{
			LoadScene(Scenes.Main.ToString(), null);
		}

		public void LoadScene(string scene, string sourceParametre, bool isLoadFromStart = false)
		{
			if (_isLoadNewScene)
			{
				return;
			}
			_isLoadNewScene = true;
			_isLoadFromStart = isLoadFromStart;

			// The stat is sent even when the target is already the current scene and no load
			// follows.
			if (!string.IsNullOrEmpty(sourceParametre))
			{
				SendLocationStatEvent(scene, sourceParametre);
			}

			if (_currentScene == scene)
			{
				_isLoadNewScene = false;
				return;
			}
			TouchController.EnableTouch(false);
			if (OnBeforeLoad != null)
			{
				OnBeforeLoad();
			}
			
			// Saving and loading go on in a coroutine, and _isLoadNewScene stays set until
			// OnLevelLoaded clears it.
			StartCoroutine(SaveSceneDelay(scene, isLoadFromStart));
		}

		private IEnumerator SaveSceneDelay(string scene, bool isLoadFromStart)
		{
			yield return new WaitForEndOfFrame();

			// The scene being left is saved before the switch, with hand and cloth slots turned
			// back on first.
			if (_gameplayScenes.Contains(_currentScene))
			{
				EnableHandsSlots();
				StateSerializer.Save(_currentScene);
			}
			
			Action OnFaderShowed = () =>
			{
				UIController.CloseLastInterface();
				LoadLevel(scene);
			};

			// A load from start uses a plain solid-color fader, other loads use a fader with
			// context for the target scene; in both cases the level loads only when the fader
			// tween completes.
			if (isLoadFromStart)
			{
				UIController.ShowFaderSolidColor(false)
					.OnComplete(() =>
					{
						OnFaderShowed();
					});
			}
			else
			{
				UIController.ShowFaderWithContext(scene)
					.OnComplete(() =>
					{
						OnFaderShowed();
					});
			}
		}

		private void LoadLevel(string levelToLoad)
		{
			// Blocks TrySaveState until loading ends and 10 more frames have passed.
			_levelLoading = true;
			_levelLoadingRelax = 10;
			// Handler runs once, because SceneLoaded unsubscribes itself.
			SceneManager.sceneLoaded += SceneLoaded;
			StartCoroutine(LoadLevelCoroutine(levelToLoad));
		}

		private void SceneLoaded(Scene loadedScene, LoadSceneMode mode)
		{
			SceneManager.sceneLoaded -= SceneLoaded;
			if (IsSceneLoaded != null)
			{
				IsSceneLoaded();
			}
			
			// _currentScene already names the new scene here, because LoadLevelCoroutine sets it
			// before loading.
			if (_gameplayScenes.Contains(_currentScene))
			{
				StateSerializer.Load(_currentScene);
			}

			bool isMainScene = _currentScene == Scenes.Main.ToString();

			UIController.OpenInterface(isMainScene ? "MapInterface" : "GameplayInterface", true);
			
			// The first-time-from-space property is checked last, so its key is written only when
			// the earlier conditions hold. With no purchases the banner shows every time; with any
			// purchase it shows only every third time.
			if (!_isLoadFromStart && isMainScene && !GameMain.FirstRun && !IsMainSceneFirstTimeFromSpace)
			{
				if (!InAppPurchaseManager.IsAnythingPurchased())
				{
					BannerController.ShowBanner();
				}
				else if (IsSceneMainCountMax())
				{
					BannerController.ShowBanner();
				}
			}

			_isLoadFromStart = false;
		}

		public bool HasInternetConnection()
		{
			// Only a carrier data connection or a local network connection counts as connected.
			return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
					Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public IEnumerator LoadLevelCoroutine(string levelToLoad)
		{
			// Set before the async load so that the load handlers read the new scene name.
			_currentScene = levelToLoad;
			yield return SceneManager.LoadSceneAsync(levelToLoad);
			OnLevelLoaded();
		}

		public void ResetAllScenes()
		{
			StateSerializer.Reset();
		}

		private void OnLevelLoaded()
		{
			_isLoadNewScene = false;
			_levelLoading = false;
			StartCoroutine(DelayEnableTouch());

			// Only gameplay scenes record the entry time, stored as whole seconds since the Unix
			// epoch under the key SceneEnterData.
			if (!_gameplayScenes.Contains(_currentScene))
			{
				return;
			}
			
			// Saving the current unix time when the player enter the room (coming form saveData)
			var currentTimestamp = (int)(DateTime.UtcNow.Subtract(new DateTime(1970,1,1))).TotalSeconds;
			PlayerPrefs.SetInt("SceneEnterData", currentTimestamp);
		}

		private IEnumerator DelayEnableTouch()
		{
			// Touch stays off for two seconds after the load completes.
			yield return new WaitForSeconds(2f);
			TouchController.EnableTouch(true);
		}

		private void Update()
		{
			// Counts down by one per frame, but only while no load is running; for example, 10
			// frames after OnLevelLoaded it reaches 0 and saving is allowed again.
			if (!_levelLoading && _levelLoadingRelax > 0)
			{
				_levelLoadingRelax--;
			}
		}

		private void OnApplicationQuit()
		{
			if (OnBeforeLoad != null)
			{
				OnBeforeLoad();
			}
			TrySaveState();
		}

		private void BeforeSave()
		{
		}
		
		public void SaveScene()
		{
			// Unlike TrySaveState, this saves any scene not listed as unsavable, whatever the
			// loading state and whether or not it is a gameplay scene.
			BeforeSaveEvent.Invoke();
			Debug.Log("SaveScene");
			EnableHandsSlots();
			
			if (!_unsavableScenes.Contains(_currentScene))
			{
				StateSerializer.Save(_currentScene);
			}
		}

		private void EnableHandsSlots()
		{
			// Turns hand and cloth slots back on for every CharacterMovableObject found before
			// state is saved.
			foreach (var c in FindObjectsOfType<CharacterMovableObject>())
			{
				c.SetHandsSlotsActive(true);
				c.SetClothSlotActive(true);

			}
		}

		private void TrySaveState()
		{
			EnableHandsSlots();

			// At quit, saves only a savable gameplay scene, and only when no load is running and
			// the post-load countdown has finished.
			if (	_unsavableScenes.Contains(_currentScene) == false
                && _levelLoading == false
				&& _levelLoadingRelax == 0
                && _gameplayScenes.Contains(_currentScene))
            {
				StateSerializer.Save(_currentScene);
			}
		}

		private bool IsSceneMainCountMax()
		{
			// Example: a stored 0 becomes 1 and returns false, 1 becomes 2 and returns false, and
			// 2 becomes 3, which reaches the maximum, so 0 is stored and true is returned.
			var currentCount = PlayerPrefs.GetInt(KeyMainSceneCount, 0);
				
			var newCount = currentCount + 1;
			var res = newCount >= MaxMainSceneCount;
			if (res)
			{
				newCount = 0;
			}
			PlayerPrefs.SetInt(KeyMainSceneCount, newCount);
			PlayerPrefs.Save();
			return res;
		}

		private void SendLocationStatEvent(string sceneName, string sourceParametre)
		{
			// sceneName must match a Scenes member, ignoring case, or Enum.Parse throws; only the
			// three locations listed next are reported.
			Scenes scene = (Scenes) Enum.Parse(typeof(Scenes), sceneName, true);
			if (scene != Scenes.LOC_Pirates && scene != Scenes.LOC_ARKIT && scene != Scenes.LOC_Track)
			{
				return;
			}

			var isPurchased = InAppPurchaseManager.IsFullVersion || InAppPurchaseManager.IsPurchased(GetPurchaseNameForScene(scene));
			string sceneParametre = StatsUtility.GetLocParametre(scene, isPurchased);

			// An unpurchased location is tagged from_quest when the last hint is visible and is
			// the hint for that location.
			var sourceStats = new[]{sourceParametre, "no_quest"};
			if (!isPurchased)
			{
				var hintManager = HintManager.Instance;
				if (hintManager != null)
				{
					var hint = hintManager.LastHintInstance;
					if (hint != null && hint.IsVisible && hint.GetId() == GetHintIdByScene(scene))
					{
						sourceStats = new[] { sourceParametre, "from_quest" };
					}
				}
			}
			StatSender.Instance.SendEvent("Location", sceneParametre, sourceStats);
		}
		
		/// <summary>
		/// Maps a location to the hint id that SendLocationStatEvent compares against; any other
		/// scene gives null.
		/// </summary>
		private string GetHintIdByScene(Scenes scene)
		{
			switch (scene)
			{
				case Scenes.LOC_Pirates:
					return "GUI_Hints_PiratesPlanet";
				case Scenes.LOC_Track:
					return "GUI_Hints_TrackPlanet";
				case Scenes.LOC_ARKIT:
					return "GUI_Hints_AR";
				default:
					return null;
			}
		}

		/// <summary>
		/// Product name checked for each location; LOC_ARKIT uses a product name that differs from
		/// the scene name.
		/// </summary>
		private string GetPurchaseNameForScene(Scenes scene)
		{
			switch (scene)
			{
				case Scenes.LOC_Pirates:
					return "LOC_Pirates";
				case Scenes.LOC_Track:
					return "LOC_Track";
				case Scenes.LOC_ARKIT:
					return "AR_Table";
				default:
					return null;
			}
		}
	}
}
