/*
 * Base for event-driven passive triggers: subclasses subscribe in Register, gate in TryExecute and
 * act in Execute, and each must supply ReverseExecute. Setters supply owner, level, entity and
 * data. SetChecker builds the checker from those fields, so it must be called after SetOwner,
 * SetLevel and SetData, or the checker is built from unset fields.
 */
namespace ObmeRix.Passive
{
    public abstract class PassiveTriggerReceiver
    {
        protected Character owner; // 소유자(누구에게 패시브의 영향을 줄것인지)
        protected PassiveEntity entity;
        protected ObmeRix.Data.PassiveData passiveData;
        protected PassiveTriggerChecker checker;
        protected int Level;
        /// <summary>
        /// Set once a UseOnce passive executes and not reset in this class, so afterwards the base
        /// TryExecute refuses every event.
        /// </summary>
        protected bool IsBlock;

        public abstract void ReverseExecute();

        public void SetOwner(Character owner)
        {
            this.owner = owner;
        }

        public void SetLevel(int level)
        {
            Level = level;
        }

        public void SetPassiveEntity(PassiveEntity entity)
        {
            this.entity = entity;
        }

        public void SetData(ObmeRix.Data.PassiveData passiveData)
        {
            this.passiveData = passiveData;
        }

        public void SetChecker()
        {
            checker = new PassiveTriggerChecker();
            checker.SetOwner(owner);
            checker.SetLevel(Level);
            checker.SetData(passiveData);
        }

        //========================================================
        // 등록
        //========================================================

        // 등록
        public virtual void Register()
        {
        }

        // 해제
        public virtual void Unregister()
        {
        }

        //========================================================
        // 실행
        //========================================================

        // 실행 가능 여부
        public virtual bool TryExecute()
        {
            return !IsBlock;
        }

        // 실행
        public virtual void Execute()
        {
            // Subclasses call this after their own effect, so the UseOnce block follows a
            // completed run.
            OnExecute();
        }

        protected void OnExecute()
        {
            if (passiveData.UseOnce)
            {
                IsBlock = true;
            }
        }
    }
}
