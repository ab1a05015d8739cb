using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace ObmeRix.Tests
{
    // A fight in the first stage: GameMain loaded as a new game does (the player Kill_Blade spawned by the
    // stage), monsters spawned next to the player by a stage spawner, and the parts Unity plays that the
    // engine stand-in does not: the animator controller's states and clips.
    public abstract class CombatTest : GameTest, IDisposable
    {
        private readonly List<Action> _unregister = new List<Action>();

        protected CombatTest()
        {
            LoadGameMain();
            // The stage locks the player's input for its first 2 s.
            Step(150);
        }

        void IDisposable.Dispose()
        {
            foreach (Action unregister in _unregister)
            {
                unregister();
            }
            base.Dispose();
        }

        protected static PlayerCharacter Player
        {
            get { return (PlayerCharacter)CharacterManager.playerCharacter; }
        }

        // A stage spawner at dx from the player spawns the monster (no spawn-point VFX wait), and the
        // monster's spawn clip plays out.
        protected static MonsterCharacter SpawnMonster(CharacterNames name, float dx = 1f)
        {
            GameObject go = new GameObject("CharacterSpawnerInStage");
            go.transform.position = Player.position + new Vector3(dx, 0f, 0f);
            CharacterSpawnerInStage spawner = go.AddComponent<CharacterSpawnerInStage>();
            spawner.Monsters = new[] { name };
            spawner.BlockSpawnVFX = true;
            spawner.StartSpawn();
            Step(3);
            MonsterCharacter monster = (MonsterCharacter)spawner.SpawnedCharacter;
            PlayClip(monster.characterAnimator, "Spawn");
            return monster;
        }

        // A risk trait of the stage, as the risk level dialog adds it: monsters spawned next get it.
        protected static void AddStageRiskTrait(RiskTraitNames name)
        {
            GameApp.data.stage.DangerLevelUp(1, name.Enum32ToInt());
        }

        // The player's attack key for one frame, as the keyboard gives it.
        protected static void PressAttack()
        {
            Input.SetKey(KeyCode.X, true);
            Step(1);
            Input.SetKey(KeyCode.X, false);
        }

        // The player's attack: the key, then the attack clip of the state the code played, whose event
        // hits at the attack order the clip belongs to.
        protected static void PlayerAttack()
        {
            int order = Player.attackSystem.WeaponAttackOrder.current;
            PressAttack();
            PlayClip(Player.characterAnimator, null, ("CallAttackAnimationEvent", order));
        }

        // A monster's attack as its behaviour tree orders it (the graphs are not in the repo), then its clip.
        protected static void MonsterAttack(MonsterCharacter monster)
        {
            monster.commandSystem.CurrentCommand.attackDown = true;
            monster.commandSystem.ExecuteCommand();
            PlayClip(monster.characterAnimator, null, ("CallAttackAnimationEvent", 0));
        }

        // Stands in for the animator controller and its clip: the state is entered (the one the code
        // played, or `state` when a trigger leads there), the clip's events are called by name on the
        // animator's GameObject as Unity calls them, and the state is left when the clip ends.
        protected static void PlayClip(CharacterAnimator characterAnimator, string state, params (string Name, object Arg)[] events)
        {
            Animator animator = characterAnimator.Animator;
            if (state != null)
            {
                animator.Play(state);
            }
            Step(1);
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            characterAnimator.OnAnimatorStateEnter(animator, info, 0);
            foreach ((string Name, object Arg) animationEvent in events)
            {
                SendAnimationEvent(characterAnimator.gameObject, animationEvent.Name, animationEvent.Arg);
            }
            Step(3);
            characterAnimator.OnAnimatorStateExit(animator, info, 0);
        }

        private static void SendAnimationEvent(GameObject target, string name, object arg)
        {
            foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { arg });
                }
            }
        }

        // Everything sent with the event until the test ends. T is the type the game sends it with: GlobalEvent keeps
        // one list of callbacks a type, and a list of another arity makes the game's Send throw.
        protected List<T> Listen<T>(GlobalEventType type)
        {
            List<T> received = new List<T>();
            GlobalCallback<T> handler = value => received.Add(value);
            GlobalEvent<T>.Register(type, handler);
            _unregister.Add(() => GlobalEvent<T>.Unregister(type, handler));
            return received;
        }
    }
}
