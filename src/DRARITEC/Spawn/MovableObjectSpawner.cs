/*
 * Creates and removes movable objects from a list of prefabs looked up by name. Spawn finds a
 * prefab by name, places a new copy at a position and registers it with ObjectIndexer. Unless the
 * ease is Ease.Unset, it also grows the copy from zero scale while physics is held off.
 * InitializeFromState rebuilds an object from a saved GroupState instead, copying stored ids and
 * states onto its serializable parts. Despawn unregisters an object at once and destroys it after
 * an optional scale tween, and StaticObjectSpawner gives plain GameObjects the same tweens without
 * physics or indexing.
 */
using UnityDI;
using UnityDI.SceneObjectBinding;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.State;
using DRARITEC.Unity;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Debug = UnityEngine.Debug;

namespace DRARITEC.Spawn
{
    public class MovableObjectSpawner : SceneObject
    {
        /// <summary>
        /// Prefab templates, matched by GameObject name in FindSpawnObject.
        /// </summary>
        [SerializeField]
        private List<MovableObject> _objects;
	    
	    [SerializeField] 
	    private float _spawnTime = 1.0f;
		
		[SerializeField] 
		private float _despawnTime = 1.0f;

		[Dependency]
		public ObjectIndexer ObjectIndexer { private get; set; }
        
        public AnimationCurve FloatAnimation;
        public GameObject ForestFloatingEffectPrefab;
        public GameObject ForestFloatingOnlySlotEffectPrefab;
        public GameObject InteractionEffectPrefab;
        public GameObject BlobShadowPrefab;

        private void OnDestroy()
        {
            _objects.Clear();
        }

        /// <summary>
        /// Linear search by exact name: the first match wins, and a miss logs an error and returns
        /// null.
        /// </summary>
        public MovableObject FindSpawnObject(string pname)
        {
            foreach (MovableObject o in _objects)
            {
                if (o.name == pname)
                {
                    return o;
                }	                
            }            

            Debug.LogError("Not found gameObject: " + pname);
            return null;
        }

	    private MovableObject InternalSpawn(MovableObject movableObjectPrefab, Vector3 pos, Ease ease, PhysicsSpawnState physicState, bool index, float spawnTime)
	    {
		    var movable = GameObjectUtils.InstantiatePrefab(movableObjectPrefab);

		    // InitializeFromState passes false here and assigns ids itself from the saved state.
		    if (index)
		    {
			    this.ObjectIndexer.IndexMovableObject(movable, true);
		    }

		    movable.transform.position = pos;

		    // DisableOnFinish keeps physics off after the tween; only Disabled turns physics back
		    // on when the scaling completes.
		    if (physicState == PhysicsSpawnState.Disabled || physicState == PhysicsSpawnState.DisableOnFinish)
		    {
			    movable.EnablePhysics(false);
		    }

		    // With Ease.Unset the object appears at its prefab scale and no completion callback
		    // runs, so physics turned off for Disabled stays off.
		    if (ease == Ease.Unset)
		    {
			    return movable;
		    }

		    movable.Graphics.Transform.localScale = Vector3.zero;
		    movable.Graphics.Transform
			    .DOScale(Vector3.one, spawnTime)
			    .SetEase(ease)
			    .OnComplete(() =>
			    {
				    if (physicState == PhysicsSpawnState.Disabled)
				    {
					    movable.EnablePhysics(true);
				    }
			    });

		    return movable;
	    }

	    public MovableObject SpawnRandom(string[] elements, Vector3 position)
	    {
		    // Any element can be chosen with equal chance, since the integer Random.Range leaves
		    // out its upper bound.
		    return this.Spawn(elements[Random.Range(0, elements.Length)], position, Ease.OutBack, PhysicsSpawnState.Disabled, SpawnReason.User);
	    }

        public MovableObject Spawn(string pname, Vector3 pos, Ease ease = Ease.OutBack, PhysicsSpawnState physicState = PhysicsSpawnState.Disabled, SpawnReason reason = SpawnReason.User, float spawnTime = -1.0f)
        {
	        var template = this.FindSpawnObject(pname);
	        if (template != null)
	        {
		        // A spawnTime of -1 means use the serialized _spawnTime; with all defaults this
		        // gives a 1 s OutBack grow, with physics turned back on at the end.
		        spawnTime = spawnTime == -1.0f ? this._spawnTime : spawnTime;

		        var spawn = this.InternalSpawn(template, pos, ease, physicState, true, spawnTime);
	            
		        this.ObjectIndexer.OnSpawn(spawn, reason);

    	        return spawn;
	        }

            return null;
        }

	    public MovableObject InitializeFromState(GroupState group, SpawnReason spawnReason)
	    {
		    // Expects at least one item; the name of the first item selects the prefab.
		    Debug.Log($"#@_group: {group.GroupName}, group.Items: {group.Items.Count}, itemsName: {group.Items[0].UniqueId.Name}");
		    // No tween runs, so the object keeps physics turned off.
		    var movable = this.InternalSpawn(this.FindSpawnObject(group.Items[0].UniqueId.Name), Vector3.zero, Ease.Unset, PhysicsSpawnState.Disabled, false, this._spawnTime);

		    var items = movable.IterateStateSerializable().ToArray();

		    foreach (var osPair in group.Items)
		    {
			    // Saved entries whose key lies beyond the object's serializable parts are skipped.
			    if (items.Length <= osPair.Key)
			    {
				    continue;
			    }
			    items[osPair.Key].UniqueId = osPair.Value.UniqueId;
			    items[osPair.Key].State = osPair.Value.State;
		    }
		    
		    for (int i = 0; i < items.Length; i++)
		    {
			    // Each part left without a saved Guid gets an id from ObjectIndexer based on its
			    // position in the list.
			    if (items[i].UniqueId.Guid == null)
			    {
				    this.ObjectIndexer.SetUniqueIdManually(movable, items[i], i);
			    }
		    }

		    this.ObjectIndexer.OnSpawn(movable, spawnReason);

		    return movable;
		}

        public void Despawn(MovableObject movable, Ease ease = Ease.OutBack, bool tweening = true, float despawnTime = -1.0f)
        {
	        // Interaction, physics and collision are turned off and the object is unindexed at
	        // once, before any tween.
	        if (movable.InteractionDrop != null)
	        {
		        movable.InteractionDrop.gameObject.SetActive(false);
	        }

	        movable.EnablePhysics(false);

	        movable.Collision.GameObject.SetActive(false);
	        
	        this.ObjectIndexer.OnDespawn(movable);

	        if (ease != Ease.Unset)
	        {
		        var time = despawnTime == -1.0f ? this._despawnTime : despawnTime;
		        // With tweening false it scales toward full size instead of zero, so an object
		        // already at full scale is simply destroyed after the delay.
		        movable.Graphics.Transform.DOScale(tweening ? Vector3.zero : Vector3.one, time).SetEase(ease).OnComplete(() =>
		        {
			        this.FinalizeDespawn(movable);
		        });
	        }
	        else
	        {
		        this.FinalizeDespawn(movable);
	        }
        }

        public void FinalizeDespawn(MovableObject movable)
        {
            Destroy(movable.gameObject);
        }

        public void CreateEffects(GameObject prefab, Vector3 pos)
        {
            // A null prefab is ignored.
            if (prefab == null)
                return;

            GameObject effect = GameObjectUtils.InstantiatePrefab(prefab);
            effect.transform.position = pos;
        }
    }

    public static class StaticObjectSpawner
    {
        public static GameObject Spawn(GameObject prefab, Vector3 pos, Ease ease = Ease.OutBack)
        {
            GameObject spawn = GameObjectUtils.InstantiatePrefab(prefab);
            spawn.transform.position = pos;

            if (ease != Ease.Unset)
            {
                spawn.transform.localScale = Vector3.zero;
                // Fixed one-second tween; unlike MovableObjectSpawner it touches neither physics
                // nor the index.
                spawn.transform.DOScale(Vector3.one, 1f).SetEase(ease);
            }

            return spawn;
        }

        public static void Despawn(GameObject go, Ease ease = Ease.OutBack)
        {
            if (ease != Ease.Unset)
            {
                go.transform.DOScale(Vector3.zero, 1f).SetEase(ease).OnComplete(()=>
                {
                    FinalizeDespawn(go);
                });
            }
            else
            {
                FinalizeDespawn(go);
            }
        }

        private static void FinalizeDespawn(GameObject go)
        {
            Object.Destroy(go);
        }
    }
}
