using System;
using System.Collections.Generic;
using System.Reflection;
using ObmeRix;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.Tests
{
    // The first stage started as a new game starts it, monsters put there by a stage spawner as a wave would, and
    // what the engine stand-in leaves to Unity's animator controller (entering and leaving a state) done by hand.
    public abstract class Combat2bTest : GameTest, IDisposable
    {
        private readonly List<Action> _unregister = new List<Action>();

        // An exception the engine caught in a game message is printed with its stack.
        protected Combat2bTest()
        {
            Application.LogCallback printStack = (message, stackTrace, type) =>
            {
                if (type == LogType.Exception)
                {
                    Console.WriteLine(stackTrace);
                }
            };
            Application.logMessageReceived += printStack;
            _unregister.Add(() => Application.logMessageReceived -= printStack);
        }

        void IDisposable.Dispose()
        {
            foreach (Action unregister in _unregister)
            {
                unregister();
            }
            Dispose();
        }

        protected static PlayerCharacter StartStage()
        {
            LoadGameMain();
            return (PlayerCharacter)CharacterManager.playerCharacter;
        }

        // A spawner placed in the stage at `at`, in a spawner group (as a wave has them).
        protected static CharacterSpawnerInStage PlaceSpawner(Vector3 at, CharacterNames[] monsters, CharacterNames[] elites = null)
        {
            GameObject group = new GameObject("MonsterSpawnerGroup");
            group.transform.SetParent(UnityEngine.Object.FindObjectOfType<StageSystem>().transform);
            GameObject go = new GameObject("CharacterSpawnerInStage");
            go.transform.SetParent(group.transform);
            go.transform.position = at;
            CharacterSpawnerInStage spawner = go.AddComponent<CharacterSpawnerInStage>();
            spawner.Monsters = monsters;
            spawner.EliteMonsters = elites;
            group.AddComponent<MonsterSpawnerGroup>();
            return spawner;
        }

        // The group starts it; the monster is returned once spawned and its spawn clip played.
        protected static MonsterCharacter SpawnMonster(CharacterNames name, Vector3 at, CharacterNames[] elites = null)
        {
            CharacterSpawnerInStage spawner = PlaceSpawner(at, new[] { name }, elites);
            spawner.GetComponentInParent<MonsterSpawnerGroup>().Spawn(0f);
            for (int i = 0; i < 120 && spawner.SpawnedCharacter == null; i++)
            {
                Step(1);
            }
            MonsterCharacter monster = (MonsterCharacter)spawner.SpawnedCharacter;
            // Its spawn clip plays out.
            ExitState(monster.characterAnimator, EnterState(monster.characterAnimator, "Spawn"));
            Step(1);
            return monster;
        }

        // Unity's state machine entering (and leaving) the state, as the StateMachineBehaviour forwards it.
        protected static AnimatorStateInfo EnterState(CharacterAnimator characterAnimator, string state)
        {
            Animator animator = characterAnimator.Animator;
            animator.Play(state);
            Step(1);
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            characterAnimator.OnAnimatorStateEnter(animator, info, 0);
            return info;
        }

        protected static void ExitState(CharacterAnimator characterAnimator, AnimatorStateInfo info)
        {
            characterAnimator.OnAnimatorStateExit(characterAnimator.Animator, info, 0);
        }

        // A clip's animation event: Unity calls the method of that name on the animator's GameObject.
        protected static void CallAnimationEvent(CharacterAnimator characterAnimator, string name, object arg = null)
        {
            foreach (MonoBehaviour behaviour in characterAnimator.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { arg });
                }
            }
        }

        // A clip of the state the code played (or `state`): entered, its events called, left.
        protected static void PlayClip(CharacterAnimator characterAnimator, string state, params (string Name, object Arg)[] events)
        {
            if (state != null)
            {
                characterAnimator.Animator.Play(state);
            }
            Step(1);
            AnimatorStateInfo info = characterAnimator.Animator.GetCurrentAnimatorStateInfo(0);
            characterAnimator.OnAnimatorStateEnter(characterAnimator.Animator, info, 0);
            foreach ((string Name, object Arg) animationEvent in events)
            {
                CallAnimationEvent(characterAnimator, animationEvent.Name, animationEvent.Arg);
            }
            ExitState(characterAnimator, info);
            Step(1);
        }

        // A monster's attack as its behaviour tree orders it, then its clip.
        protected static void MonsterAttack(MonsterCharacter monster)
        {
            monster.commandSystem.CurrentCommand.attackDown = true;
            monster.commandSystem.ExecuteCommand();
            PlayClip(monster.characterAnimator, null, ("CallAttackAnimationEvent", 0));
        }

        // The player's attack key, then the clip of the attack state the code played, whose event hits at the current order.
        protected static void PlayerAttack()
        {
            int order = CharacterManager.playerCharacter.attackSystem.WeaponAttackOrder.current;
            Input.SetKey(KeyCode.X, true);
            Step(1);
            Input.SetKey(KeyCode.X, false);
            PlayClip(CharacterManager.playerCharacter.characterAnimator, null, ("CallAttackAnimationEvent", order));
        }

        // As the character dialog does: buy the trait (add, level up) and decide it (its slot of the preset).
        protected static void BuyAndDecideTrait(TraitNames traitName)
        {
            CharacterTraitData data = JsonDataManager.FindCharacterTraitDataClone(traitName);
            if (!GameApp.data.trait.ContainsKey(traitName))
            {
                GameApp.data.trait.Add(BitConvert.Enum32ToInt(GameApp.data.character.CurrentCharacterName), traitName);
            }
            GameApp.data.trait.Upgrade(traitName);
            GameApp.data.trait.SetTraitInPreset(data.Type.Enum32ToInt(), data.Step, data.TID);
        }

        protected List<T> Listen<T>(GlobalEventType type)
        {
            List<T> sent = new List<T>();
            GlobalCallback<T> callback = value => sent.Add(value);
            GlobalEvent<T>.Register(type, callback);
            _unregister.Add(() => GlobalEvent<T>.Unregister(type, callback));
            return sent;
        }

        protected Func<int> Count(GlobalEventType type)
        {
            int count = 0;
            GlobalCallback callback = () => count++;
            GlobalEvent.Register(type, callback);
            _unregister.Add(() => GlobalEvent.Unregister(type, callback));
            return () => count;
        }
    }
}
