/*
 * Loads hint definitions from the JSON config, keeps only those enabled for the active scene, and
 * builds two kinds of hints: gameplay hints, which react when a movable object is placed into a
 * slot, and random hints, which a coroutine shows from time to time on a randomly chosen hero.
 * Start fills the static MovableObjects and Slots lists, and LoadHints reads them to build the
 * event table, so Start must run first. Placement, despawn and drop-state events all call
 * ReinitHints, which rescans the scene for movable objects and heroes and refreshes every random
 * hint's data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Bears3;
using DRARITEC.Bears3.Location;
using DRARITEC.Config;
using DRARITEC.InApp;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Generators;
using DRARITEC.State;
using DRARITEC.Unity;
using DRARITEC.Unity.Extensions;
using Newtonsoft.Json;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DRARITEC.Hint
{
    /// <summary>
    /// Scene component that sets the static Instance in Start, so the latest started manager is the
    /// one others reach.
    /// </summary>
    public class HintManager : SceneObject
    {
        [SerializeField]
        private HintsPopups _hintsPopups;

        [SerializeField]
        private Hint _hintPrefab;

        [SerializeField]
        private List<Sprite> _hintImages;

        /// <summary>
        /// Shared list of movable objects in the scene; generators append to it, and ReinitHints
        /// replaces it with a fresh scene scan.
        /// </summary>
        public static List<MovableObject> MovableObjects;

        public static IDropDetector[] DropDetectors;

        /// <summary>
        /// Slot detectors found in Start; matched against gameplay hint SlotIds by UniqueId.Guid.
        /// </summary>
        public static List<SlotDropDetector> Slots;

        /// <summary>
        /// Characters present in the scene that also have an entry in
        /// ObjectIndexer.PanelState.Characters; rebuilt by ReinitHeroes and used as candidate
        /// owners for random hints.
        /// </summary>
        private readonly List<CharacterMovableObject> _heroes = new List<CharacterMovableObject>();

        /// <summary>
        /// Every hint from the config, including those not enabled for this scene; placement
        /// handling resolves a hint's Data from this list by Id.
        /// </summary>
        private List<HintData> _hints;

        /// <summary>
        /// One entry per (movable object, slot) pair whose Guids match a gameplay hint's ObjectId
        /// and SlotId, so duplicate Guids give several entries for one hint.
        /// </summary>
        public List<GameplayHintEvent> HintOnEventTable = new List<GameplayHintEvent>();

        /// <summary>
        /// Seconds counted while no random hint is visible; reset to 0 when a random hint is shown
        /// and compared against _globalLifeCycle.
        /// </summary>
        private float _lastShowHint;

        private float _globalLifeTime;

        /// <summary>
        /// Seconds without a visible random hint before the coroutine picks the next one; with a
        /// value of 10, a hint is drawn once the counter reaches 10.
        /// </summary>
        private float _globalLifeCycle;

        public readonly List<GameplayHintData> GameplayHintDatas = new List<GameplayHintData>();

        public readonly List<RandomHintData> RandomHintDatas = new List<RandomHintData>();

        public readonly List<Hint> GameplayHintInstances = new List<Hint>();

        public readonly List<Hint> RandomHintsInstances = new List<Hint>();

        /// <summary>
        /// Last random hint shown; the random draw avoids repeating it, and a forced debug hint
        /// hides it first.
        /// </summary>
        private Hint _lastHintInstance;

        /// <summary>
        /// Owner of the last shown random hint; the owner draw rejects it so the next hint moves to
        /// another hero.
        /// </summary>
        private CharacterMovableObject _lastHero;

        /// <summary>
        /// Kept so OnDestroy can stop the running coroutine.
        /// </summary>
        private IEnumerator _showRandomHintsCoroutine;

        [Dependency]
        public SceneController SceneController { get; set; }

        [Dependency]
        public InAppPurchaseManager InAppManager { get; set; }

        [Dependency]
        public DRARITEC.UI.UIController UIController { private get; set; }

        [Dependency]
        public ObjectIndexer ObjectIndexer { private get; set; }

        public static GameObject StaticRoot { get; private set; }

        public static HintManager Instance { get; private set; }

        /// <summary>
        /// When set, the next cycle shows this hint (after the usability check) instead of a random
        /// one, then clears it.
        /// </summary>
        [HideInInspector]
        public Hint DebugHint;

        /// <summary>
        /// Names of the direct children of the "STATIC" root, refreshed by LoadHints and when the
        /// coroutine starts.
        /// </summary>
        public static List<string> StaticObjects = new List<string>();
        /// <summary>
        /// Names of helper objects created through a HintObjectManager for random hints.
        /// </summary>
        public static List<string> TempObjects = new List<string>();

        /// <summary>
        /// Lets other code overwrite the timer, for example to delay or hurry the next random hint.
        /// </summary>
        public float LastShowHint { set { this._lastShowHint = value; } }

        public Hint LastHintInstance { get { return this._lastHintInstance; } }

        public void Start()
        {
            HintManager.Instance = this;

            // In the LOC_ARKIT scene, the static lists are left as they were and no generator is
            // hooked.
            if (SceneController.CurrentScene == Scenes.LOC_ARKIT.ToString())
            {
                return;
            }

            MovableObjects = FindObjectsOfType<MovableObject>().ToList();
            Slots = FindObjectsOfType<SlotDropDetector>().ToList();

            foreach (var generator in FindObjectsOfType<ItemsGenerator>())
            {
                // Generated objects join the shared list, so placement events and later scans can
                // see them.
                generator.OnGeneratedCallback += obj => MovableObjects.Add(obj);
            }
        }

        public bool IsPurchasing(string id)
        {
            // Reports whether the in-app product with this id is already purchased.
            return this.InAppManager.GetProduct(id).IsPurchased;
        }

        public void LoadHints()
        {
            // LoadHints needs a GameObject named "STATIC" in the scene; its child names become
            // StaticObjects.
            HintManager.StaticRoot = GameObject.Find("STATIC");
            HintManager.StaticObjects = HintManager.StaticRoot.transform.GetChildren().Select(child => child.name).ToList();

            using (var reader = new ResourceReader().OpenFile("Config/HintsConfig"))
            {
                // TypeNameHandling.All lets type metadata in the JSON choose the concrete HintData
                // subclasses, which the type checks below depend on.
                var data = JsonUtils.GetObjectFromJson<Dictionary<string, object>>(reader.ReadToEnd(), TypeNameHandling.All);
                this._globalLifeCycle = float.Parse(data["lifecycle"].ToString());
                this._globalLifeTime = float.Parse(data["lifetime"].ToString());
                this._hints = data["hints"] as List<HintData>;
            }

            var locName = SceneManager.GetActiveScene().name;
            // A hint is used only if its IntencityForScene maps the active scene's name to true; a
            // missing key counts as disabled.
            foreach (var hintData in this._hints.Where(h => h.IntencityForScene.ContainsKey(locName) && h.IntencityForScene[locName]))
            {
                if (hintData is GameplayHintData)
                {
                    var gameplayHintData = hintData as GameplayHintData;
                    
                    var id = gameplayHintData.Id;

                    this.GameplayHintDatas.Add(gameplayHintData);
                    
                    // Cross product: every object with the hint's ObjectId is paired with every
                    // slot with its SlotId.
                    foreach (var movableObject in HintManager.MovableObjects.Where(o => o.UniqueId.Guid == gameplayHintData.ObjectId))
                    {
                        foreach (var slot in HintManager.Slots.Where(s => s.UniqueId.Guid == gameplayHintData.SlotId))
                        {
                            this.HintOnEventTable.Add(
                                new GameplayHintEvent
                                {
                                    HintId = id,
                                    MovableObject = movableObject,
                                    Slot = slot
                                });
                        }
                    }
                }

                if (hintData is RandomHintData)
                {
                    var randomHintData = hintData as RandomHintData;
                    this.RandomHintDatas.Add(randomHintData);

                    // Each random hint gets one persistent popup instance, created up front and
                    // reused for every showing.
                    var hintInstance = Instantiate(this._hintPrefab);
                    // Animated hints show the ActionHint child instead of the static sprite.
                    if (randomHintData.Animated)
                    {
                        hintInstance.SpriteHint.gameObject.SetActive(false);
                        hintInstance.ActionHint.gameObject.SetActive(true);
                    }
                    hintInstance.DontDestroy = true;
                    hintInstance.Data = randomHintData;
                    // The sprite is the one in _hintImages whose name equals the hint Id, or null
                    // if there is none.
                    hintInstance.SetId(randomHintData.Id, _hintImages.Find(i => i.name == randomHintData.Id));
                    this.RandomHintsInstances.Add(hintInstance);

                    hintInstance.transform.SetParent(this._hintsPopups.transform);
                    // SetParent keeps world scale by default, so the local scale is reset to 1
                    // under the popup container.
                    hintInstance.transform.localScale = Vector3.one;
                }
            }

            // Links each gameplay hint to its satisfaction hint by Id, then sets the starting
            // IsSatisfied from whether any slot with its SlotId already holds an object.
            foreach (var gamePlayHint in this.GameplayHintDatas)
            {
                gamePlayHint.SatisfactionHint =
                    this.GameplayHintDatas.FirstOrDefault(h => h.Id == gamePlayHint.SatisfactionHintId);
                if (gamePlayHint.SatisfactionHint != null)
                {
                    // Matches slots on UniqueId.Guid, as the event table does.
                    var slots =
                        HintManager.Slots.Where(s => s.UniqueId.Guid == gamePlayHint.SlotId).ToArray();
                    gamePlayHint.IsSatisfied = slots.Any(s => s.AttachedMovableObject != null);
                }
            }

            foreach (var e in this.HintOnEventTable)
            {
                // Only objects listed in the event table trigger placement handling.
                e.MovableObject.OnPlacedCallback += this.MovableObjectOnOnPlacedCallback;
            }

            this.ObjectIndexer.OnObjectDespawnCallback += this.ObjectIndexerOnOnObjectDespawnCallback;

            // When an object's InteractionDrop changes state, its parent movable object leaves the
            // shared list and hints are recomputed; characters and null entries are not hooked.
            foreach (var movableObject in HintManager.MovableObjects)
            {
                if (movableObject == null || movableObject is CharacterMovableObject)
                {
                    continue;
                }
                
                var interactionDrop = movableObject.InteractionDrop;
                if (interactionDrop != null)
                {
                    interactionDrop.OnStateChangedCallback += dropDetector =>
                    {
                        var mObject = dropDetector.GetComponentInParent<MovableObject>();
                        if (mObject != null)
                        {
                            HintManager.MovableObjects.Remove(mObject);
                        }

                        this.ReinitHints();
                    };
                }
            }
            // The random-hint loop starts only after all tables and subscriptions are in place.
            this._showRandomHintsCoroutine = this.ShowRandomHintsCoroutine();
            this.StartCoroutine(this._showRandomHintsCoroutine);
        }

        private void ObjectIndexerOnOnObjectDespawnCallback(string s, bool extra)
        {
            // Despawns are matched by GameObject name; names that are not in the list are ignored.
            var mObject = MovableObjects.FirstOrDefault(m => m != null && m.name == s);

            if (mObject == null)
            {
                return;
            }

            MovableObjects.Remove(mObject);
            ReinitHints();

        }

        public void OnDestroy()
        {
            // Removes the indexer subscription and the coroutine before destroying every popup
            // instance this manager created.
            this.ObjectIndexer.OnObjectDespawnCallback -= this.ObjectIndexerOnOnObjectDespawnCallback;

            if (this._showRandomHintsCoroutine != null)
            {
                this.StopCoroutine(this._showRandomHintsCoroutine);
            }

            foreach (var randomHint in this.RandomHintsInstances)
            {
                if (randomHint != null)
                {
                    Destroy(randomHint.gameObject);
                }
            }

            this.RandomHintsInstances.Clear();

            foreach (var gameplayHint in this.GameplayHintInstances)
            {
                if (gameplayHint != null)
                {
                    Destroy(gameplayHint.gameObject);
                }
            }

            this.GameplayHintInstances.Clear();
        }
        /// <summary>
        /// Handles a placement. It first looks for an event entry whose object is the placed one
        /// and whose slot now holds it; SingleOrDefault throws if two entries match.
        /// </summary>
        private void MovableObjectOnOnPlacedCallback(MovableObject movable)
        {
            this.ReinitHints();

            var hintOnEvent = this.HintOnEventTable.SingleOrDefault(o => o.MovableObject != null && o.MovableObject == movable
                  && o.Slot.AttachedMovableObject != null && o.Slot.AttachedMovableObject == movable);
            // The object was placed somewhere other than its hint slot: its gameplay hint becomes
            // unsatisfied, and if a linked satisfaction hint is still unsatisfied, both hints are
            // hidden.
            if (hintOnEvent == null)
            {
                if (string.IsNullOrEmpty(movable.UniqueId.Guid))
                {
                    return;
                }

                var hintData = this.GameplayHintDatas.Find(h => h.ObjectId == movable.UniqueId.Guid);
                hintData.IsSatisfied = false;

                if (hintData.SatisfactionHint == null || hintData.SatisfactionHint.IsSatisfied)
                {
                    return;
                }

                foreach (var hint in this.GameplayHintInstances.Where(hint => hint.Data == hintData || hint.Data == hintData.SatisfactionHint))
                {
                    hint.Hide();
                }
                return;
            }

            var mo = hintOnEvent.MovableObject;

            // Gameplay hint instances are created on first use and reused by Id afterwards.
            var hintInstance = this.GameplayHintInstances.SingleOrDefault(h => h.GetId() == hintOnEvent.HintId);
            if (hintInstance == null)
            {
                hintInstance = Instantiate(this._hintPrefab);
                this.GameplayHintInstances.Add(hintInstance);
                hintInstance.SetId(hintOnEvent.HintId, _hintImages.Find(i => i.name == hintOnEvent.HintId));
                hintInstance.transform.SetParent(this._hintsPopups.transform);
                hintInstance.transform.localScale = Vector3.one;
                hintInstance.DontDestroy = true;
            }
            hintInstance.Data = this._hints.SingleOrDefault(h => h.Id == hintOnEvent.HintId);

            // The owner is the placed object itself when it is a character, otherwise the nearest
            // character among its parents.
            var characterMovable = mo as CharacterMovableObject ?? movable.GetComponentInParent<CharacterMovableObject>();

            var gameplayHintData = hintInstance.Data as GameplayHintData;
            if (gameplayHintData == null)
            {
                return;
            }

            gameplayHintData.IsSatisfied = true;
            // If the linked hint is already satisfied, its visible instance is told it is
            // satisfied; if not, this hint is shown on the hero. A hint with no link is hidden.
            if (gameplayHintData.SatisfactionHint != null)
            {
                if (gameplayHintData.SatisfactionHint.IsSatisfied)
                {
                    var hint = this.GameplayHintInstances.FirstOrDefault(h => h.Data.Id == gameplayHintData.SatisfactionHintId);
                    if (hint != null && hint.IsVisible)
                    {
                        hint.Data.OnSatisfied();
                    }
                }
                else
                {
                    hintInstance.Owner = characterMovable;
                    hintInstance.Show();
                }
            }
            else
            {
                hintInstance.Hide();
            }

            // Hides a visible random hint on the same hero, so a hero does not show a gameplay
            // hint and a random hint together.
            var similar = this.RandomHintsInstances.FirstOrDefault(h => h.IsVisible && h.Owner == characterMovable);
            if (similar != null)
            {
                similar.Hide();
            }
        }

        private void ReinitHints()
        {
            // Replaces the shared list with a fresh scan, dropping destroyed objects and adding
            // new ones.
            MovableObjects = FindObjectsOfType<MovableObject>().ToList();

            this.ReinitHeroes();

            foreach (var hint in RandomHintsInstances)
            {
                // Lets each random hint recompute its state, for example whether its required
                // objects exist.
                hint.Data.UpdateData();

            }
        }

        private void ReinitHeroes()
        {
            this._heroes.Clear();

            foreach (var hero in MovableObjects.OfType<CharacterMovableObject>())
            {
                // The Unity bool check skips destroyed heroes still in the list.
                if (hero)
                {
                    if (!this.ObjectIndexer.PanelState.Characters.ContainsKey(hero.name))
                    {
                        continue;
                    }

                    this._heroes.Add(hero);
                }
            }
        }

        private IEnumerator ShowRandomHintsCoroutine()
        {
            // Without random hints the loop never starts.
            if (this.RandomHintsInstances.Count == 0)
            {
                yield break;
            }

            StaticObjects = HintManager.StaticRoot.transform.GetChildren().Select(child => child.name).ToList();

            this.ReinitHints();
            // Polls once a second until at least one hero is present.
            while (this._heroes.Count == 0)
            {
                yield return new WaitForSeconds(1);
                this.ReinitHints();
            }

            while (true)
            {
                yield return new WaitForEndOfFrame();
                // Runs once per frame at the end of the frame; time accrues only while no random
                // hint is visible, so a shown hint pauses the countdown.
                if (!this.RandomHintsInstances.Any(h => h.IsVisible))
                {
                    this._lastShowHint += Time.deltaTime;
                }

                if (this._lastShowHint >= this._globalLifeCycle)
                {
                    Hint hint;

                    if (this.DebugHint)
                    {
                        if (this._lastHintInstance)
                        {
                            this._lastHintInstance.Hide();
                        }

                        hint = this.PickUsableHint(this.DebugHint);
                        this.DebugHint = null;
                    }
                    else
                    {
                        // Repeats until a different hint than the last one is picked; after 50
                        // draws the last one may come again.
                        var draws = 0;
                        do
                        {
                            hint = this.RandomHint();
                        } while (hint != null && this._lastHintInstance == hint && ++draws < 50);
                    }

                    // Nothing usable was found; the timer is not reset, so another pick is tried
                    // on the next frame.
                    if (hint == null)
                    {
                        continue;
                    }

                    // An owner that is no longer a current hero is cleared.
                    if (hint.Data.Owner != null && !this._heroes.Contains(hint.Data.Owner))
                    {
                        hint.Data.Owner = null;
                    }

                    if (hint.IsVisible)
                    {
                        continue;
                    }

                    // Finds the HintObjectManager whose GameObject name equals NameObject, spawns
                    // its object for the hint's Lifetime, records it, and refreshes all random
                    // hints so their requirement checks can see the new object.
                    if (hint.Data.CreateObject)
                    {
                        var hintObjectManagers = FindObjectsOfType<HintObjectManager>().ToList();
                        var hintObjectManager = hintObjectManagers.Find(m => m.name == hint.Data.NameObject);
                        hintObjectManager.CreateObject(hint.Data.Lifetime);
                        HintManager.TempObjects.Add(hintObjectManager.NameObject);
                        foreach (var hint1 in RandomHintsInstances)
                        {
                            hint1.Data.UpdateData();

                        }
                    }
                    
                    var randomHintData = hint.Data as RandomHintData;
                    if (randomHintData == null)
                    {
                        continue;
                    }

                    // Both requirement flags must be true, otherwise the hint is skipped for this
                    // frame.
                    if (!randomHintData.AtLeastOneRequiredObjectExists || !randomHintData.AtLeastOneRequiredInstrumentExists)
                    {
                        continue;
                    }

                    // FindAll with the Unity bool check leaves out destroyed heroes.
                    var availableHeroes = new List<CharacterMovableObject>(this._heroes.FindAll(h => h));

                    // If any PermanentOwner entry is true, heroes marked false are removed and
                    // heroes with no entry stay; with {A:true, B:false} and heroes A, B and C, A
                    // and C remain.
                    if (hint.Data.PermanentOwner.Values.Any(v => v))
                    {
                        foreach (var key in hint.Data.PermanentOwner.Keys)
                        {
                            if (!hint.Data.PermanentOwner[key])
                            {
                                availableHeroes.Remove(availableHeroes.Find(h => h.name == key));
                            }
                        }
                    }

                    if (availableHeroes.Count == 0)
                    {
                        continue;
                    }

                    CharacterMovableObject owner = null;
                    var valid = false;
                    int tries = 0;
                    // Up to 51 random draws for a hero other than the last, not disabled and
                    // purchasable.
                    while (!valid)
                    {
                        if (tries > 50)
                        {
                            break;
                        }

                        tries++;

                        // Random.Range with ints excludes the upper bound, so every index of the
                        // list can be drawn.
                        owner = availableHeroes[UnityEngine.Random.Range(0, availableHeroes.Count)];

                        if (owner)
                        {
                            valid = owner != this._lastHero && !owner.IsDisable && this.InAppManager.IsPurchasableObjectAvailable(owner.name);

                        }
                    }

                    
                    // tries counts draws, so the hint is shown only if a hero was accepted within
                    // the first 49 draws.
                    if (tries < 50)
                    {
                        hint.Owner = this._lastHero = owner;
                        // Satisfied hints are not shown, and the timer is not reset, so a new pick
                        // follows on the next frame.
                        if(!hint.Data.IsSatisfied)
                        {
                            hint.Show();
                            this._hintsPopups.ShowPupop(hint);
                            this.ReinitHints();
                            this._lastHintInstance = hint;
                            this._lastShowHint = 0;
                        }
                       
                    }
                }
            }
        }

        private Hint RandomHint()
        {
            // The list is not empty here, because the coroutine stops when there are no random
            // hints.
            var i = UnityEngine.Random.Range(0, RandomHintsInstances.Count);
            var hint = this.RandomHintsInstances[i];

            return this.PickUsableHint(hint);
        }
        
        /// <summary>
        /// Returns the given hint if its target is usable now, otherwise retries on another random
        /// hint; null when none qualified in 50 retries.
        /// </summary>
        private Hint PickUsableHint(Hint hint, int depth = 0)
        {
            // Stops after 51 nested redraws and returns null, so the caller skips this cycle.
            if (depth > 50)
            {
                return null;
            }

            var data = hint.Data as RandomHintData;

            // A tap hint is usable when its TapObject passes IsObjectEvent; otherwise another
            // random hint is tried.
            if (data is UseTapHintData)
            {
                var dataTap = data as UseTapHintData;
                if (this.IsObjectEvent(dataTap.TapObject))
                {
                    return hint;
                }

                var h = this.RandomHintsInstances[UnityEngine.Random.Range(0, this.RandomHintsInstances.Count)];
                return this.PickUsableHint(h, depth + 1);
            }

            // Consume hints are always usable.
            if (data is ConsumeHintData)
            {
                return hint;
            }

            // ObjectName and SlotNamePattern are comma-separated lists; the hint is usable if any
            // object passes IsObjectEvent or is complete, or if any slot is complete.
            if (data is PlaceObjectToSlotHintData)
            {
                
                var dataPlace = data as PlaceObjectToSlotHintData;
                
                string[] objs = null;
                if (!string.IsNullOrEmpty(dataPlace.ObjectName))
                {
                    objs = dataPlace.ObjectName.Split(',');
                }

                string[] slots = null;
                if (!string.IsNullOrEmpty(dataPlace.SlotNamePattern))
                {
                    slots = dataPlace.SlotNamePattern.Split(',');
                }

                if ((objs != null && (objs.Any(o => this.IsObjectEvent(o)) 
                     || objs.Any(o => this.IsHintComplete(o)))) 
                    || (slots != null && slots.Any(s => this.IsHintComplete(s))))
                {
                    return hint;
                }

                var h = this.RandomHintsInstances[UnityEngine.Random.Range(0, this.RandomHintsInstances.Count)];
                return this.PickUsableHint(h, depth + 1);
            }

            if (data is UseRequiredInstrumentHintData)
            {
                var dataRequeired = data as UseRequiredInstrumentHintData;

                var objs = new List<string>();

                dataRequeired.RequiredObjects.ForEach(o =>
                {
                    // Only the part after the first slash is used as the object name, so "Box/Key"
                    // becomes "Key".
                    if (o.Contains("/"))
                    {
                        objs.Add(o.Substring(o.IndexOf("/") + 1));
                    }
                    else
                    {
                        objs.Add(o);
                    }
                });

                // Every required object must pass; an empty list passes.
                if (objs.All(o => this.IsObjectEvent(o)))
                {
                    return hint;
                }

                var h = this.RandomHintsInstances[UnityEngine.Random.Range(0, this.RandomHintsInstances.Count)];
                return this.PickUsableHint(h, depth + 1);
            }

            // Other hint types are returned without any check.
            return hint;
        }

        /// <summary>
        /// True when an object with this name exists; if it sits under an EventSpaceObject, that
        /// object must also be the EventSpace's current space object and its hint must not be
        /// complete.
        /// </summary>
        private bool IsObjectEvent(string nameObj)
        {
            var obj = GameObject.Find(nameObj);

            if (obj)
            {
                var eventSpaceObject = obj.GetComponentInParent<EventSpaceObject>();
                if (eventSpaceObject)
                {
                    var eventSpace = obj.GetComponentInParent<EventSpace>();
                    return eventSpaceObject.name.Equals(eventSpace.CurrentSpaceObject.name)
                           && !this.IsHintComplete(obj);
                }
            }

            return obj;
        }

        private bool IsHintComplete(GameObject go)
        {
            if (!go)
            {
                return false;
            }

            // Looks on the object and its parents for an IHintComplete; without one, the hint
            // counts as not complete.
            var hintComplete = go.GetComponentInParent<IHintComplete>();
            if (hintComplete != null)
            {
                return hintComplete.IsHintComplete();
            }

            return false;
        }

        private bool IsHintComplete(string nameGo)
        {
            // A name that matches no GameObject counts as not complete.
            return this.IsHintComplete(GameObject.Find(nameGo));
        }
    }

    /// <summary>
    /// One row of the event table: placing MovableObject into Slot triggers the hint with HintId.
    /// </summary>
    public class GameplayHintEvent
    {
        public MovableObject MovableObject;
        public SlotDropDetector Slot;
        public string HintId;
    }
}
