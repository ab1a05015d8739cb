/*
 * Player version of Character: it reports a fixed type and level 1, and it reacts to damage and
 * death with an immunity buff, camera effects, vibration, slow motion and global events. At
 * despawn it chooses between resurrection and a final despawn event. OnInit stores the standing
 * box collider and derives a half-height crouch shape, which LoadNormalCollider and
 * LoadCrouchCollider later swap in. Death and despawn each ask
 * GameApp.data.resurrection.TryExecute, and on death a false answer clears in-game data.
 */
using System;
using UnityEngine;

namespace ObmeRix
{
    public class PlayerCharacter : Character
    {
        public override CharacterTypes Type => CharacterTypes.Player;
        public override int Level => 1; // PlayerCharacter의 Level은 항상 1이다.

        /// <summary>
        /// These stay zero until SaveColliderSizeAndOffset runs with a box collider present.
        /// </summary>
        private Vector2 normalColliderOffset;
        private Vector2 normalColliderSize;
        private Vector2 sitColliderOffset;
        private Vector2 sitColliderSize;

        protected override void OnInit()
        {
            base.OnInit();

            SaveColliderSizeAndOffset();
        }

        public override void OnSpawnAnimation()
        {
            MyVital.SetGameObjectLayer();
            MyVital.SetColliderEnabled(true);

            // The vital's layer and collider are turned on only when the spawn animation ends,
            // before the end is announced.
            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_SPAWN_ANIMATION_END);
        }

        public override void OnDespawn()
        {
            base.OnDespawn();
            
            // Resets only if the manager still points at this instance, so despawning an older
            // player does not clear a newer one.
            if (CharacterManager.playerCharacter == this)
            {
                CharacterManager.ResetPlayerCharacter();
            }
        }

        // 플레이어 캐릭터 풀 반환
        protected override void OnRelease()
        {
            base.OnRelease();

            if (MyVital != null)
            {
                MyVital.Save();
            }
        }

        protected override void OnDamage(XDamage damageInfo)
        {
            base.OnDamage(damageInfo);

            // Zero damage and status-effect hits skip the immunity, the shake and the vibration.
            if (damageInfo.ResultDamage > 0 && damageInfo.IsStatusEffect == false)
            {
                StartPlayerImmunity();
                XCameraManager.Instance.Shake(ProCamera.CameraShakePro.ShakeNames.PlayerCharacterDamagedShake);
                JoystickVibrate.Instance.SetVibration(VibrateTypes.PlayerDamage);
            }

            // 다른 캐릭터에게 타격을 입혔을 때, 전역이벤트 호출
            if (damageInfo.DidAttack)
            {
                GlobalEvent<XDamage>.Send(GlobalEventType.PLAYER_CHARACTER_DAMAGED, damageInfo);
            }
        }

        // 플레이어 캐릭터의 무적 시간 시작.
        private void StartPlayerImmunity()
        {
            if (buffSystem != null)
            {
                buffSystem.Insert(BuffNames.InvulnerabilityOnPlayerDamage);
            }
        }

        protected override bool TryDamageAnimation(XDamage damageInfo)
        {
            // Only exactly zero is excluded here; any other ResultDamage plays the animation
            // unless the hitmark blocks it.
            if (damageInfo.ResultDamage == 0)
            {
                return false;
            }

            if (damageInfo.DataHitmark.BlockAnimationDamage)
            {
                return false;
            }

            return true;
        }

        protected override void OnDie(XDamage damageInfo)
        {
            base.OnDie(damageInfo);

            XCameraManager.Instance.SetBackgroundColor(Color.red);
            XCameraManager.Instance.ActivateBlackNWhiteCamera(3.0f);
            XCameraManager.Instance.Shake(ProCamera.CameraShakePro.ShakeNames.PlayerCharacterDiedShake);
            // Slow motion runs only when the time manager allows it.
            if (XTimeManager.Instance.TrySlowMotion(SlowDownTypes.PlayerDie))
            {
                XTimeManager.Instance.DoSlowMotion(SlowDownTypes.PlayerDie);
            }
            JoystickVibrate.Instance.SetVibration(VibrateTypes.PlayerDie);

            // 부활 가능 여부 확인
            if (GameApp.data.resurrection.TryExecute() == false)
            {
                GameApp.data.RemoveIngameData(); // 인 게임 데이터(강화정보) 제거
                GameApp.data.tutorial.Add(TutorialNames.FirstDeath);
            }

            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_DIED);
        }

       
        public override void Despawn()
        {
            base.Despawn();

            // 부활 가능 여부 확인
            if (GameApp.data.resurrection.TryExecute())
            {
                // Resurrection runs and the stage is recorded before the event is sent, so
                // listeners receive it after both steps.
                GameApp.data.resurrection.Execute();
                GameApp.data.resurrection.RegisterStage(GameApp.data.stage.CurrentStageTID); // 부활 던전 저장
                GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_RESURRECTION);
            }
            else
            {
                GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_DESPAWNED);
            }
        }

        public void SaveColliderSizeAndOffset()
        {
            if (boxCollider2D != null)
            {
                normalColliderOffset = boxCollider2D.offset;
                normalColliderSize = boxCollider2D.size;
                // Halves the height and lowers the center by a quarter of the height, which keeps
                // the bottom edge fixed: offset y 0 and size y 2 give a crouch offset y of -0.5
                // and size y of 1, with the bottom at -1 in both.
                sitColliderOffset = new Vector2(normalColliderOffset.x, normalColliderOffset.y - normalColliderSize.y * 0.25f);
                sitColliderSize = new Vector2(normalColliderSize.x, normalColliderSize.y * 0.5f);
            }
        }

        public void LoadNormalCollider()
        {
            boxCollider2D.size = normalColliderSize;
            boxCollider2D.offset = normalColliderOffset;
            // MyVital switches its own collider at the same time.
            MyVital.LoadNormalCollider();
        }

        public void LoadCrouchCollider()
        {
            boxCollider2D.size = sitColliderSize;
            boxCollider2D.offset = sitColliderOffset;
            MyVital.LoadSitCollider();
        }
    }
}
