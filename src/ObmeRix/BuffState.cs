/*
 * Holds one buff's settings: twenty serialized booleans that UpdateState packs into an integer bit
 * mask, which HasFlag tests against the static mask properties; name, trail, animation,
 * weapon-hiding and immunity data sit alongside them. Names and trails are stored both as enums
 * and as strings. StringToEnum and RefreshBuffName derive the enum and TID from the strings, and
 * EnumToString writes the strings back. The Apply/Set methods push settings onto an animator,
 * renderer or vital when the buff starts, and the matching Release/Reset methods undo them, so
 * each pair should get the same object and unchanged settings. UpdateState must run after the
 * flags change and before HasFlag is relied on.
 */
namespace ObmeRix {
    /// <summary>
    /// Marked serializable so Unity can store instances inside other serialized data.
    /// </summary>
    [System.Serializable]
    public class BuffState {
        /// <summary>
        /// Each flag starts true and owns one bit of _state once UpdateState runs. SerializeField
        /// lets Unity fill these private fields from serialized data.
        /// </summary>
        [UnityEngine.SerializeField] bool move = true;
        [UnityEngine.SerializeField] bool jump = true;
        [UnityEngine.SerializeField] bool normalAttack = true;
        [UnityEngine.SerializeField] bool chargeAttack = true;
        [UnityEngine.SerializeField] bool skill = true;
        [UnityEngine.SerializeField] bool subWeapon = true;
        [UnityEngine.SerializeField] bool dash = true;
        [UnityEngine.SerializeField] bool dashAttack = true;
        [UnityEngine.SerializeField] bool face = true;
        [UnityEngine.SerializeField] bool damageable = true;
        [UnityEngine.SerializeField] bool damageableOwner = true;
        [UnityEngine.SerializeField] bool damagableProjectile = true;
        [UnityEngine.SerializeField] bool damageAnimation = true;
        [UnityEngine.SerializeField] bool forceVelocityOwner = true;
        [UnityEngine.SerializeField] bool forceVelocityDamage = true;
        [UnityEngine.SerializeField] bool forceJumpAttack = true;
        [UnityEngine.SerializeField] bool parrying = true;
        [UnityEngine.SerializeField] bool stateEffect = true;
        [UnityEngine.SerializeField] bool crowdControl = true;
        [UnityEngine.SerializeField] bool interaction = true;

        //--------------------------------------------------------------------------------------------
        public BuffNames Name;
        /// <summary>
        /// Source text for Name. StringToEnum and RefreshBuffName read it, and EnumToString
        /// overwrites it.
        /// </summary>
        public string BuffNameString;               // 버프명
        /// <summary>
        /// Numeric id derived from Name through BitConvert.Enum32ToInt. RefreshBuffName sets it to
        /// 0 when the name string is empty.
        /// </summary>
        public int TID;
        public NoWeaponTypes NoWeaponType;          // 무기를 사용안할 타입
        public BuffAnimation[] Animations;    // 버프 발동중에 재생할 애니메이션
        public bool IsDisableRenderer;              // 렌더러 끄기
        public bool IsBlinkRenderer;                // 깜빡이기
        public float BlinkInterval;                 // 깜빡이기 간격 (초)
        public CharacterTrailNames TrailName;
        /// <summary>
        /// Text form of TrailName, converted by StringToEnum and written back by EnumToString.
        /// </summary>
        public string TrailNameString;

        /// <summary>
        /// Gates SetImmunityVital and ResetImmunityVital; when false, both leave the vital
        /// untouched.
        /// </summary>
        public bool UseImmunityVital;
        //--------------------------------------------------------------------------------------------

        private int _state;

        // 문자열을 Enum으로 변경
        public void StringToEnum() {
            // TID is only reassigned when the conversion succeeds; on failure it keeps its
            // previous value.
            if (EnumConverter.ConvertTo<BuffNames>(ref Name, BuffNameString)) {
                TID = BitConvert.Enum32ToInt(Name);
            } else {
                Log.Error("Failed to convert string. {0}", Name.ToLogString());
            }

            // A failed trail conversion also logs the buff name, not the trail string.
            if (EnumConverter.ConvertTo<CharacterTrailNames>(ref TrailName, TrailNameString) == false) {
                Log.Error("Failed to convert string. {0}", Name.ToLogString());
            }
        }

        // Enum을 문자열로 변경
        public void EnumToString() {
            // A None enum leaves the existing string as it is instead of writing the text of None.
            if (Name != BuffNames.None) {
                BuffNameString = Name.ToString();
            }

            if (TrailName != CharacterTrailNames.None) {
                TrailNameString = TrailName.ToString();
            }
        }

        private int ConvertToInt(bool value) {
            return value == false ? 0 : 1;
        }

        /// <summary>
        /// True if any bit of stateFlag is set in _state, so a combined mask such as Move | Jump
        /// passes when either bit is set. Passing None (0) always gives false. Because only bits 0
        /// to 19 are ever set, the value is never negative.
        /// </summary>
        public bool HasFlag(int stateFlag) {
            return (_state & stateFlag) > 0;
        }

        public void UpdateState() {
            // Each flag goes to bit 0 or 1 and is shifted to its fixed position, matching the
            // static properties below. For example, only move and jump true gives 1 | 2 = 3, so
            // HasFlag(Jump) is true and HasFlag(Dash) is false; all flags true gives 1048575.
            _state = ConvertToInt(move) |
                    (ConvertToInt(jump) << 1) |
                    (ConvertToInt(normalAttack) << 2) |

                    (ConvertToInt(chargeAttack) << 3) |
                    (ConvertToInt(skill) << 4) |
                    (ConvertToInt(subWeapon) << 5) |

                    (ConvertToInt(dash) << 6) |
                    (ConvertToInt(dashAttack) << 7) |
                    (ConvertToInt(face) << 8) |

                    (ConvertToInt(damageable) << 9) |
                    (ConvertToInt(damagableProjectile) << 10) |
                    (ConvertToInt(damageAnimation) << 11) |

                    (ConvertToInt(forceVelocityOwner) << 12) |
                    (ConvertToInt(forceVelocityDamage) << 13) |
                    (ConvertToInt(forceJumpAttack) << 14) |

                    (ConvertToInt(parrying) << 15) |
                    (ConvertToInt(stateEffect) << 16) |
                    (ConvertToInt(crowdControl) << 17) |

                    (ConvertToInt(damageableOwner) << 18) |
                    (ConvertToInt(interaction) << 19);
        }

        /// <summary>
        /// Every mask below equals 1 shifted by the position UpdateState uses for the matching
        /// field, e.g. Face 256 = 1 &lt;&lt; 8 and DamagableOwner 262144 = 1 &lt;&lt; 18. A new
        /// flag needs a fresh bit in both places.
        /// </summary>
        public static int None {
            get { return (int)0; }
        }

        // 이동
        public static int Move {
            get { return (int)1; }
        }

        // 점프
        public static int Jump {
            get { return (int)2; }
        }

        // 일반공격
        public static int NormalAttack {
            get { return (int)4; }
        }

        // 차지공격
        public static int ChargeAttack {
            get { return (int)8; }
        }

        // 스킬
        public static int Skill {
            get { return (int)16; }
        }

        // 보조무기
        public static int SubWeapon {
            get { return (int)32; }
        }

        // 대쉬
        public static int Dash {
            get { return (int)64; }
        }

        // 대쉬공격
        public static int DashAttack {
            get { return (int)128; }
        }

        // 얼굴방향 바라보기
        public static int Face {
            get { return (int)256; }
        }

        // 피해 받기
        public static int Damagable {
            get { return (int)512; }
        }

        // 발사체 피해 받기
        public static int DamagableProjectile {
            get { return (int)1024; }
        }

        // 피해 반응 애니메이션
        public static int DamageAnimation {
            get { return (int)2048; }
        }

        // 넉백 받기
        public static int ForceVelocityOwner {
            get { return (int)4096; }
        }

        // 넉백 가하기
        public static int ForceVelocityDamage {
            get { return (int)8192; }
        }

        // 공중공격시 힘 작용
        public static int ForceJumpAttack {
            get { return (int)16384; }
        }

        // 패리
        public static int Parrying {
            get { return (int)32768; }
        }

        // 상태이상
        public static int StateEffect {
            get { return (int)65536; }
        }

        // 행동방해
        public static int CrowdControl {
            get { return (int)131072; }
        }

        // 시전자 데미지
        public static int DamagableOwner {
            get { return (int)262144; }
        }

        // 상호작용
        public static int Interaction {
            get { return 524288; }
        }

        /// <summary>
        /// Copies the enums, TID, renderer and blink settings and all twenty flags. Animations is
        /// an array, so the clone shares the same array object. The clone's _state starts at 0, so
        /// call UpdateState on it before using HasFlag.
        /// </summary>
        public BuffState Clone() {
            var clone = new BuffState();

            clone.Name = Name;
            clone.TID = TID;
            clone.NoWeaponType = NoWeaponType;
            clone.Animations = Animations;
            clone.IsDisableRenderer = IsDisableRenderer;
            clone.IsBlinkRenderer = IsBlinkRenderer;
            clone.BlinkInterval = BlinkInterval;
            clone.TrailName = TrailName;

            clone.move = move;
            clone.jump = jump;
            clone.normalAttack = normalAttack;
            clone.chargeAttack = chargeAttack;
            clone.skill = skill;
            clone.subWeapon = subWeapon;
            clone.dash = dash;
            clone.dashAttack = dashAttack;
            clone.face = face;
            clone.damageable = damageable;
            clone.damageableOwner = damageableOwner;
            clone.damagableProjectile = damagableProjectile;
            clone.damageAnimation = damageAnimation;
            clone.forceVelocityOwner = forceVelocityOwner;
            clone.forceVelocityDamage = forceVelocityDamage;
            clone.forceJumpAttack = forceJumpAttack;
            clone.parrying = parrying;
            clone.stateEffect = stateEffect;
            clone.crowdControl = crowdControl;
            clone.interaction = interaction;

            return clone;
        }

        /// <summary>
        /// Sets every flag to true, the same values the field initializers give. _state still needs
        /// UpdateState before HasFlag reports them.
        /// </summary>
        public static BuffState CreateDefault() {
            var defaultBuffState = new BuffState();

            defaultBuffState.move = true;
            defaultBuffState.jump = true;
            defaultBuffState.normalAttack = true;
            defaultBuffState.chargeAttack = true;
            defaultBuffState.skill = true;
            defaultBuffState.subWeapon = true;
            defaultBuffState.dash = true;
            defaultBuffState.dashAttack = true;
            defaultBuffState.face = true;
            defaultBuffState.damageable = true;
            defaultBuffState.damageableOwner = true;
            defaultBuffState.damagableProjectile = true;
            defaultBuffState.damageAnimation = true;
            defaultBuffState.forceVelocityOwner = true;
            defaultBuffState.forceVelocityDamage = true;
            defaultBuffState.forceJumpAttack = true;
            defaultBuffState.parrying = true;
            defaultBuffState.stateEffect = true;
            defaultBuffState.crowdControl = true;
            defaultBuffState.interaction = true;

            return defaultBuffState;
        }

        //--------------------------------------------------------------------------------------------

        public void RefreshBuffName() {
            // An empty or null string resets the buff to None with TID 0 instead of attempting a
            // parse.
            if (string.IsNullOrEmpty(this.BuffNameString)) {
                this.Name = BuffNames.None;
                this.TID = 0;
            } else {
                // Enum.Parse throws ArgumentException when the text names no BuffNames member,
                // unlike StringToEnum, which only logs.
                this.Name = (BuffNames)System.Enum.Parse(typeof(BuffNames), this.BuffNameString);
                this.TID = BitConvert.Enum32ToInt(this.Name);
            }
        }

        // 애니메이션 파라메터가 있는지 여부
        public bool HasAnimationParameter(string animationParameter) {
            if (Animations != null) {
                for (int i = 0; i < this.Animations.Length; i++) {
                    // Exact string match on the parameter name; a null Animations array simply
                    // yields false.
                    if (this.Animations[i].ParameterName == animationParameter) {
                        return true;
                    }
                }
            }
            return false;
        }

        // 상태에 필요한 애니메이션 설정
        public void ApplyAnimation(CharacterAnimator characterAnimator) {
            if (characterAnimator == null) {
                return;
            }

            if (this.Animations == null) {
                return;
            }

            // 특정 애니메이션 동작을 위한 Transition (애니메이션 1회 동작)
            for (int i = 0; i < this.Animations.Length; i++) {
                // Clearing and resetting happen once for each entry that has an animation name,
                // before that entry's own parameter update. The order of entries in the array
                // therefore affects the final animator state.
                if (!string.IsNullOrEmpty(this.Animations[i].AnimationName)) {
                    characterAnimator.ClearPlayingAnimation();
                    characterAnimator.ResetAnimatorParameters();

                    // 플레이어는 파라메터 적용없이 움직일 수 있다.
                    if (characterAnimator is PlayerCharacterAnimator) {
                        characterAnimator.PlayAnimation(this.Animations[i].AnimationName);
                    } else {
                        characterAnimator.UpdateAnimatorTriggerParameter(this.Animations[i].AnimationName);
                    }
                }

                // Only parameters whose buff value differs from their default are pushed, using
                // the priority variant; ReleaseAnimation later restores these same parameters.
                if (this.Animations[i].ParameterValue != this.Animations[i].ParameterDefaultValue) {
                    // 애니메이터에 보조파라메터로 적용 (ex. 애니메이션 1회 동작가능, 특수)
                    characterAnimator.UpdateAnimatorParameterWithPriority(
                        this.Animations[i].ParameterName,
                        this.Animations[i].ParameterValue);
                }

                // A speed of about 1 is treated as normal and skipped, which keeps
                // ReleaseAnimation's matching ResetAnimatorSpeed call symmetric.
                if (!UnityEngine.Mathf.Approximately(1.0f, Animations[i].Speed)) {
                    characterAnimator.UpdateAnimatorSpeed(Animations[i].Speed);
                }
            }
        }

        // 상태 해지에 필요한 애니메이션을 설정
        public void ReleaseAnimation(CharacterAnimator characterAnimator) {
            if (characterAnimator == null) {
                return;
            }

            if (Animations == null) {
                return;
            }

            for (int i = 0; i < this.Animations.Length; i++) {
                // Restores the default only for parameters that ApplyAnimation changed. It uses
                // the plain update call rather than the priority one.
                if (this.Animations[i].ParameterValue != this.Animations[i].ParameterDefaultValue) {
                    characterAnimator.UpdateAnimatorParameter(
                        this.Animations[i].ParameterName,
                        this.Animations[i].ParameterDefaultValue);
                }
                if (!UnityEngine.Mathf.Approximately(1.0f, Animations[i].Speed)) {
                    characterAnimator.ResetAnimatorSpeed();
                }
            }
        }

        // 무기 장착 사용안함 설정
        public void ApplyNoWeaponType(CharacterRenderer characterRenderer) {
            // The enum is passed on as an integer. ReleaseNoWeaponType sends the same conversion,
            // so NoWeaponType must not change between the two calls.
            int noWeaponTypes = BitConvert.Enum32ToInt(NoWeaponType);
            if (characterRenderer != null) {
                characterRenderer.SetNoWeapon(noWeaponTypes);
            }
        }

        // 무기 장착 사용함 설정
        public void ReleaseNoWeaponType(CharacterRenderer characterRenderer) {
            if (characterRenderer != null) {
                characterRenderer.ResetNoWeapon(BitConvert.Enum32ToInt(NoWeaponType));
            }
        }

        // 무적 여부 적용
        public void SetImmunityVital(Vital characterVital) {
            // Immunity is only switched on when this buff requests it, so a buff without it never
            // alters the vital's immunity.
            if (UseImmunityVital && characterVital != null) {
                characterVital.SetImmunity(true);
            }
        }

        // 무적 여부 제거
        public void ResetImmunityVital(Vital characterVital) {
            if (UseImmunityVital && characterVital != null) {
                characterVital.SetImmunity(false);
            }
        }

        public bool HasAnimation() {
            // False for both a null array and an empty one.
            return this.Animations != null && this.Animations.Length > 0;
        }
    }
}
