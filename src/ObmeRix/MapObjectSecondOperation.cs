/*
 * A lockable second action for a MapObject: while IsLocked is set, TrySpawnInteraction and
 * TryOperate both refuse, and Lock and Unlock flip that flag. The interaction and operate methods
 * here are empty hooks for subclasses to fill.
 */
using UnityEngine;
namespace ObmeRix
{
    public class MapObjectSecondOperation : XBehaviour
    {
        public bool IsLocked;
        public override void AutoNaming()
        {
        }
        public virtual bool TrySpawnInteraction()
        {
            if (CheckLocked())
            {
                return false;
            }
            return true;
        }
        public virtual void SpawnInteraction() { }
        public virtual bool CheckLocked()
        {
            if (IsLocked)
            {
                return true;
            }
            return false;
        }
        public virtual bool TryOperate(Character character)
        {
            return !IsLocked;
        }
        public virtual void Operate()
        {
        }
        public virtual void Operated()
        {
        }
        public virtual void Lock()
        {
            IsLocked = true;
        }
        public virtual void Unlock()
        {
            IsLocked = false;
        }
    }
}
