/*
 * Movable object with an inspector flag saying whether it needs crafting. As an IReleasableMO it
 * can always be released, and Release does nothing unless overridden.
 */
using DRARITEC.Spawn;
using DRARITEC.UI;
using UnityEngine;
using DRARITEC.Audio;
using QuabeVia;

namespace DRARITEC.Manipulation.Controllers
{
    public class CraftMovableObject : MovableObject, IReleasableMO
    {
        [SerializeField] protected bool _isNeedCraft;
        public bool IsNeedCraft
        {
            get
            {
                return _isNeedCraft;
            }
        }

        public virtual bool CanBeReleased()
        {
            return true;
        }

        public virtual void Release() { }

        public Sprite GetCraftItemSprite()
        {
            Sprite sprite = null;
            // Walks every craft item and keeps the hint icon of the last one whose spawn object
            // has a CraftComponent; null means none did.
            foreach (var itemGuid in ItemInfo.CraftItems)
            {
                MovableObject mo = Spawner.FindSpawnObject(itemGuid);
                CraftComponent craftComponent = mo.GetComponent<CraftComponent>();
                if (craftComponent)
                {
                    sprite = craftComponent.CraftHintIcon;
                }
            }
            return sprite;
        }
    }
}
