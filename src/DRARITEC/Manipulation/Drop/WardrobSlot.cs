/*
 * A slot that can hold a preset cloth item. On Start it spawns that cloth by prefab name and
 * attaches it with a code accept, but only when the state serializer reports the current scene as
 * clear and the slot is empty. SetPredinstalledCloth does the same for another cloth slot after
 * rejecting whatever that slot holds.
 */
using DG.Tweening;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Spawn;
using DRARITEC.State;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public class WardrobSlot : SlotDropDetector
    {
        [Dependency]
        public IStateSerializer StateSerializer { get; set; }

        [Dependency]
        public MovableObjectSpawner Spawner { get; set; }

        [SerializeField]
        private ClothMovableObject _predinstalledCloth;


        protected override void Start()
        {
            base.Start();
            
            if (StateSerializer.IsSceneClear(SceneController.CurrentScene) && _predinstalledCloth && !AttachedMovableObject)
            {
                SpawnPredinstalledCloth();
            }
        }

        private void SpawnPredinstalledCloth()
        {
            Vector3 resPos;
            // The cloth is spawned at the origin with physics disabled. After Accept, its local
            // position and rotation are zeroed, which puts it on its parent's origin.
            MovableObject spawned = Spawner.Spawn(_predinstalledCloth.name, Vector2.zero, physicState: PhysicsSpawnState.Disabled);
            this.Accept(spawned, out resPos, new AcceptInfo(){ AcceptType = AcceptType.CodeAccept});
            spawned.transform.localPosition = Vector3.zero;
            spawned.transform.localRotation = Quaternion.identity;
        }
        
        public void SetPredinstalledCloth(ClothDropDetector clothSlot)
        {
            // With no preset cloth, the other slot is left untouched, including its current item.
            if (!_predinstalledCloth)
            {
                return;
            }
            clothSlot.Reject();
                
            Vector3 resPos;
            MovableObject spawned = Spawner.Spawn(_predinstalledCloth.name, Vector2.zero, physicState: PhysicsSpawnState.Disabled);
            clothSlot.Accept(spawned, out resPos, new AcceptInfo(){ AcceptType = AcceptType.CodeAccept});
            spawned.transform.localPosition = Vector3.zero;
            spawned.transform.localRotation = Quaternion.identity;
        }
    }
}
