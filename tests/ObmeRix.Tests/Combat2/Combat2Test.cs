using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace ObmeRix.Tests
{
    // The first stage started as a new game starts it, with the player driven by the keyboard (the default key
    // bindings) and the animator's clips and state machine played by hand, as Unity's would.
    public abstract class Combat2Test : GameTest, IDisposable
    {
        protected PlayerCharacter Player;
        protected readonly List<GlobalEventType> Events = new List<GlobalEventType>();
        readonly List<Action> unregister = new List<Action>();

        protected Combat2Test()
        {
            Application.logMessageReceived += OnLog;
            unregister.Add(() => Application.logMessageReceived -= OnLog);
        }

        void OnLog(string message, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                Console.WriteLine(stackTrace);
            }
        }

        void IDisposable.Dispose()
        {
            unregister.ForEach(action => action());
            Dispose();
        }

        // Records the events of these types as they are sent (in Events).
        protected void Listen(params GlobalEventType[] types)
        {
            foreach (GlobalEventType type in types)
            {
                GlobalCallback callback = () => Events.Add(type);
                GlobalEvent.Register(type, callback);
                unregister.Add(() => GlobalEvent.Unregister(type, callback));
            }
        }

        protected void Listen<T>(GlobalEventType type, List<T> args)
        {
            GlobalCallback<T> callback = arg => { Events.Add(type); args.Add(arg); };
            GlobalEvent<T>.Register(type, callback);
            unregister.Add(() => GlobalEvent<T>.Unregister(type, callback));
        }

        protected PlayerCharacter StartStage()
        {
            LoadGameMain();
            // The stage locks the player's input for its first 2 s.
            Step(150);
            Player = (PlayerCharacter)CharacterManager.playerCharacter;
            // Hits of a known size: Kill's 5 % critical chance off.
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            return Player;
        }

        // A stage spawner dx from the player spawns the monster (without the spawn-point VFX wait) and its spawn
        // clip plays out.
        protected MonsterCharacter SpawnMonster(CharacterNames name, float dx = 1.5f)
        {
            GameObject go = new GameObject("CharacterSpawnerInStage");
            go.transform.position = Player.position + new Vector3(dx, 0f, 0f);
            CharacterSpawnerInStage spawner = go.AddComponent<CharacterSpawnerInStage>();
            spawner.Monsters = new[] { name };
            spawner.BlockSpawnVFX = true;
            spawner.StartSpawn();
            Step(3);
            MonsterCharacter monster = (MonsterCharacter)spawner.SpawnedCharacter;
            monster.characterAnimator.Animator.Play("Spawn");
            PlayClip(monster.characterAnimator);
            return monster;
        }

        // A monster's behaviour tree (its graphs are not in the repo) orders it to face its target and attack; the
        // animator controller goes to the Attack state on the trigger, whose clip hits.
        protected static void MonsterAttack(MonsterCharacter monster)
        {
            monster.commandSystem.CurrentCommand.face = true;
            monster.commandSystem.CurrentCommand.attackDown = true;
            monster.commandSystem.ExecuteCommand();
            if (monster.characterAnimator.Animator.GetBool("Attack"))
            {
                monster.characterAnimator.Animator.ResetTrigger("Attack");
                monster.characterAnimator.Animator.Play("Attack");
                PlayClip(monster.characterAnimator, ("CallAnimationEvent", AnimationEventTypes.Attack));
            }
        }

        // The player's attack key, then the clip of the attack it played, which hits at its order.
        protected void PlayerAttack()
        {
            int order = Player.attackSystem.WeaponAttackOrder.current;
            Press(KeyCode.X);
            PlayClip(Player.characterAnimator, ("CallAttackAnimationEvent", order));
        }

        protected static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Step(1);
            Input.SetKey(key, false);
            Step(1);
        }

        protected static void Hold(KeyCode key, int frames)
        {
            Input.SetKey(key, true);
            Step(frames);
            Input.SetKey(key, false);
            Step(1);
        }

        // An animation event of a clip: Unity calls the method by name on every script of the animator's object.
        protected static void AnimationEvent(Component animator, string method, params object[] args)
        {
            foreach (MonoBehaviour script in animator.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null)
                {
                    m.Invoke(script, args);
                }
            }
        }

        // A clip of the state the code played: the state is entered, the clip's events are called, and it is left.
        protected static void PlayClip(CharacterAnimator animator, params (string Name, object Arg)[] events)
        {
            Step(1);
            StateEnter(animator);
            foreach ((string Name, object Arg) e in events)
            {
                AnimationEvent(animator, e.Name, e.Arg == null ? new object[0] : new[] { e.Arg });
            }
            StateExit(animator);
        }

        // The animator controller's state machine behaviour: tells the animator the state it is entering or leaving.
        protected static void StateEnter(CharacterAnimator animator)
        {
            animator.OnAnimatorStateEnter(animator.Animator, animator.Animator.GetCurrentAnimatorStateInfo(0), 0);
        }

        protected static void StateExit(CharacterAnimator animator)
        {
            animator.OnAnimatorStateExit(animator.Animator, animator.Animator.GetCurrentAnimatorStateInfo(0), 0);
        }
    }
}
