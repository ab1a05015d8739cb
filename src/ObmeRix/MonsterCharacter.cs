/*
 * Drives a monster's life from setup to death. The Auto* overrides find or create each helper
 * system as a child object, ResetValues and ApplyCharacterData prepare it for each spawn, and
 * OnDie runs the death steps in a fixed order. Those steps are counting the kill, sending events,
 * dropping rewards, stopping AI, detection and countdown, and paying the monster's Exp to the
 * player character data. Global events report spawn, damage, death and despawn by the monster's
 * type, so other systems can react without holding a reference to it.
 */
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using UnityEngine;

namespace ObmeRix
{
    public class MonsterCharacter : Character
    {
        public int Exp;
        public override CharacterTypes Type { get { return CharacterTypes.Monster; } }

        public override void AutoSetting()
        {
            GameLayer.SetLayerRecursively(gameObject, 12);
            TargetLayer = 2048;
        }

        public override void AutoGetComponents()
        {
            // Each system is searched for anywhere under this object; whatever stays null here is
            // created by AutoAddComponents.
            commandSystem = GetComponentInChildren<MonsterCommandSystem>();
            detectSystem = GetComponentInChildren<DetectSystem>();
            monsterPatrolSystem = GetComponentInChildren<MonsterPatrolSystem>();
            monsterFlashSystem = GetComponentInChildren<MonsterFlashSystem>();
            blinkSystem = GetComponentInChildren<MonsterBlinkSystem>();
            pathController = GetComponentInChildren<PathController>();
            chaseSystem = GetComponentInChildren<ChaseSystem>();
            dropObjectSpawner = GetComponentInChildren<DropObjectSpawner>();
            riskTrait = GetComponentInChildren<CharacterRiskTrait>();
        }

        public override void AutoAddComponents()
        {
            // A blink system is only created once character data exists; every other missing
            // system is always created.
            if (blinkSystem == null && DataCharacter != null)
            {
                GameObject blinkObject = GameObjectEx.CreateGameObject("Blink", transform);
                blinkSystem = blinkObject.AddComponent<MonsterBlinkSystem>();
            }

            if (chaseSystem == null)
            {
                GameObject chaseObject = GameObjectEx.CreateGameObject("Chase", transform);
                chaseSystem = chaseObject.AddComponent<ChaseSystem>();
            }

            if (commandSystem == null)
            {
                GameObject commandObject = GameObjectEx.CreateGameObject("Command", transform);
                commandSystem = commandObject.AddComponent<MonsterCommandSystem>();
            }

            if (detectSystem == null)
            {
                GameObject detectObject = GameObjectEx.CreateGameObject("Detect", transform);
                detectSystem = detectObject.AddComponent<DetectSystem>();
            }

            if (monsterFlashSystem == null)
            {
                GameObject flashObject = GameObjectEx.CreateGameObject("Flash", transform);
                monsterFlashSystem = flashObject.AddComponent<MonsterFlashSystem>();
            }

            if (pathController == null)
            {
                GameObject pathObject = GameObjectEx.CreateGameObject("Path", transform);
                pathController = pathObject.AddComponent<PathController>();
            }

            if (monsterPatrolSystem == null)
            {
                GameObject patrolObject = GameObjectEx.CreateGameObject("Patrol", transform);
                monsterPatrolSystem = patrolObject.AddComponent<MonsterPatrolSystem>();
            }

            if (dropObjectSpawner == null)
            {
                GameObject rewardObject = GameObjectEx.CreateGameObject("Reward", transform);
                dropObjectSpawner = rewardObject.AddComponent<DropObjectSpawner>();
            }

            if (riskTrait == null)
            {
                GameObject riskTraitObject = GameObjectEx.CreateGameObject("RiskTrait", transform);
                // The field is filled with the monster-specific MonsterRiskTrait, so the death
                // path's DespawnAbilityUI call reaches that type.
                riskTrait = riskTraitObject.AddComponent<MonsterRiskTrait>();
            }

            if (GetComponent<BehaviourTreeOwner>() == null)
            {
                // With NodeCanvas, the behaviour tree starts on Start and ticks in FixedUpdate, in
                // step with physics.
                BehaviourTreeOwner treeOwner = gameObject.AddComponent<BehaviourTreeOwner>();
                treeOwner.firstActivation = GraphOwner.FirstActivation.OnStart;
                treeOwner.updateMode = Graph.UpdateMode.FixedUpdate;
            }
        }

        protected override void AddCommandComponent()
        {
            if (commandSystem == null)
            {
                GameObject commandObject = GameObjectEx.CreateGameObject(transform);
                commandSystem = commandObject.AddComponent<MonsterCommandSystem>();
            }
        }

        protected override void AddAttackComponent()
        {
            if (attackSystem == null)
            {
                // The attack system sits on the weapon system's object, so weaponSystem must
                // already be set when this runs.
                attackSystem = weaponSystem.gameObject.AddComponent<MonsterCharacterAttackSystem>();
            }
        }

        protected override void AddRendererComponents()
        {
            if (characterAnimator == null)
            {
                GameObject rendererObject = GameObjectEx.CreateGameObject("Renderer", transform);
                characterAnimator = rendererObject.AddComponent<MonsterCharacterAnimator>();
            }

            if (characterRenderer == null)
            {
                // The renderer is added to the animator's object, which is why the animator is
                // created first in this method.
                characterRenderer = characterAnimator.gameObject.AddComponent<MonsterCharacterRenderer>();
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Level is set after base.OnInit, so every monster starts at level 1 whatever the base
            // sets.
            Level = 1;
        }

        public override void RefreshFlip()
        {
            // While a pattern is waiting, facing is frozen; otherwise base flipping runs only when
            // TryFlip allows it.
            if (patternSystem != null && patternSystem.IsWaitPattern)
            {
                return;
            }

            if (TryFlip())
            {
                base.RefreshFlip();
            }
        }

        public override void OnSpawn()
        {
            // Spawns that come before the object has started are ignored. The spawned event is put
            // off to the next frame, while sorting order is refreshed at once.
            if (isStarted)
            {
                base.OnSpawn();
                CharacterManager.Instance.RefreshSortingOrder();
                CoroutineNextFrame(SendGlobalEventMonsterSpawned);
            }
        }

        protected override void ResetValues()
        {
            base.ResetValues();

            if (characterAnimator != null)
            {
                // A default CommandInfo resets the animator parameters left over from the previous
                // life.
                characterAnimator.UpdateAnimatorParameters(new CommandInfo());
            }

            if (monsterPatrolSystem != null)
            {
                monsterPatrolSystem.ResetValues();
            }

            if (chaseSystem != null)
            {
                chaseSystem.ResetValues();
            }

            if (behaviourTree != null)
            {
                behaviourTree.RestartBehaviour();
            }

            if (MyVital != null)
            {
                MyVital.ResetValue();

                // With a spawn-time bar, the bar is created only if TrySpawnProgressBar agrees,
                // and is refreshed either way so it shows the reset health.
                if (MyVital.health.UseSpawnedProgressBarAtStart)
                {
                    if (MyVital.health.TrySpawnProgressBar())
                    {
                        MyVital.health.SpawnProgressBar();
                    }

                    MyVital.health.RefreshProgressBar();
                }
            }
        }

        protected override void ApplyCharacterData()
        {
            base.ApplyCharacterData();

            if (monsterPatrolSystem != null)
            {
                monsterPatrolSystem.SetIsFlying(DataCharacter.IsFlying);
            }

            // Exp is read from data here and paid out in AddCharacterExp when the monster dies.
            Exp = DataCharacter.EXP;
        }

        public override void OnDespawn()
        {
            base.OnDespawn();

            if (FXController != null)
            {
                FXController.SpawnFX(CharacterFXTypes.Despawn);
            }

            // The despawn event carries the vital's SID, so MyVital is read here.
            GlobalEvent<SID>.Send(GlobalEventType.MONSTER_CHARACTER_DESPAWNED, MyVital.SID);
        }

        protected override void OnDamage(XDamage damageInfo)
        {
            base.OnDamage(damageInfo);

            // Each type sends its own damage event. A MidBoss matches none of the three checks, so
            // it sends no damage event.
            if (Type == CharacterTypes.Monster)
            {
                GlobalEvent<XDamage>.Send(GlobalEventType.MONSTER_CHARACTER_DAMAGED, damageInfo);
                return;
            }

            if (Type == CharacterTypes.Elite)
            {
                GlobalEvent<XDamage>.Send(GlobalEventType.ELITE_MONSTER_CHARACTER_DAMAGED, damageInfo);
                return;
            }

            if (Type == CharacterTypes.Boss)
            {
                GlobalEvent<XDamage>.Send(GlobalEventType.BOSS_MONSTER_CHARACTER_DAMAGED, damageInfo);
            }
        }

        protected override void OnDie(XDamage damageInfo)
        {
            // The order matters. Kill counters and death events are sent before base.OnDie, the
            // reward drop checks the hitmark first, and AI, countdown and detection stop only
            // after the base death logic has run.
            ClearRiskTrait();
            IncreseNumberOfMonsterKilled();
            SendGlobalEventMonsterDied(damageInfo);

            if (TryDropReward(damageInfo.HitmarkName))
            {
                DropReward();
            }

            base.OnDie(damageInfo);

            StopBehaviour();
            StopCountdown();
            LockDetect();
            AddCharacterExp();
        }

        /// <summary>
        /// A death counts as a player kill if any of these holds: core damage is nonzero, a linked
        /// stack is nonzero, the attacker is a PlayerCharacter, or it is a suicide while the
        /// DeathDefiance buff is active. For example, a suicide with zero core damage, zero stack,
        /// a non-player attacker and no such buff returns false.
        /// </summary>
        private bool CheckKilledMonsterByPlayer(XDamage damageInfo)
        {
            if (damageInfo.DamageCore != 0)
            {
                return true;
            }

            if (damageInfo.LinkedStack != 0)
            {
                return true;
            }

            if (damageInfo.Attacker != null && damageInfo.Attacker is PlayerCharacter)
            {
                return true;
            }

            if (damageInfo.HitmarkName == HitmarkNames.Suicide && buffSystem.ContainsKey(BuffNames.DeathDefiance))
            {
                return true;
            }

            return false;
        }

        protected void IncreseNumberOfMonsterKilled()
        {
            switch (Type)
            {
                case CharacterTypes.Monster:
                    GameApp.data.result.IncreaseNumberOfMonsterKilled();
                    break;

                case CharacterTypes.Elite:
                    GameApp.data.result.IncreaseNumberOfEliteKilled();
                    break;

                // MidBoss and Boss both add to the boss count; types outside these cases add to no
                // counter.
                case CharacterTypes.MidBoss:
                case CharacterTypes.Boss:
                    GameApp.data.result.IncreaseNumberOfBossKilled();
                    break;
            }
        }

        protected bool TryDropReward(HitmarkNames hitmarkName)
        {
            CharacterTypes type = Type;
            // Only Monster, Elite and Boss can drop rewards, so a MidBoss never does. Any of them
            // that dies by suicide drops nothing.
            if (type != CharacterTypes.Monster && type != CharacterTypes.Elite && type != CharacterTypes.Boss)
            {
                return false;
            }

            return hitmarkName != HitmarkNames.Suicide;
        }

        protected void DropReward()
        {
            if (dropObjectSpawner != null)
            {
                dropObjectSpawner.Spawn();
            }
        }

        protected void StopBehaviour()
        {
            if (behaviourTree != null)
            {
                behaviourTree.StopBehaviour(true);
            }
        }

        protected void StopCountdown()
        {
            if (countdownSystem != null)
            {
                countdownSystem.StopCountdown();
            }
        }

        protected void LockDetect()
        {
            if (detectSystem != null)
            {
                detectSystem.Lock();
            }
        }

        protected void AddCharacterExp()
        {
            // TryLevelUp is called once per death, so a single kill gives at most one trait point
            // here.
            GameApp.data.character.AddExp(Exp);

            if (GameApp.data.character.TryLevelUp())
            {
                GameApp.data.trait.PointUp();
            }
        }

        private void ClearRiskTrait()
        {
            if (riskTrait != null)
            {
                riskTrait.DespawnAbilityUI();
            }
        }

        private void SendGlobalEventMonsterSpawned()
        {
            GlobalEvent<SID>.Send(GlobalEventType.MONSTER_CHARACTER_SPAWNED, MyVital.SID);
        }

        private void SendGlobalEventMonsterDied(XDamage damageInfo)
        {
            CharacterTypes type = Type;
            // Only Monster and Elite types send death events. For them MONSTER_CHARACTER_DIED is
            // always sent, while the kill event is added only when CheckKilledMonsterByPlayer is
            // true.
            if (type == CharacterTypes.Monster || type == CharacterTypes.Elite)
            {
                if (CheckKilledMonsterByPlayer(damageInfo))
                {
                    GlobalEvent<XDamage>.Send(GlobalEventType.PLAYER_CHARACTER_KILL_MONSTER, damageInfo);
                }

                GlobalEvent<MonsterCharacter>.Send(GlobalEventType.MONSTER_CHARACTER_DIED, this);
            }
        }
	}
}
