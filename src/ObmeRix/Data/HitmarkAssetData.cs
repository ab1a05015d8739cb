using System;
using UnityEngine;

namespace ObmeRix.Data
{
    /// <summary>
    /// 히트마크 에셋 데이터
    /// </summary>
    [Serializable]
    public class HitmarkAssetData
    {
        //데이터 키
        public int TID;
        /// <summary>
        /// Validate sets TID from this value, and AssetManager stores hitmarks by TID. Name lookups
        /// therefore find an asset only when its TID equals Name's integer value.
        /// </summary>
        public HitmarkNames Name;
        public string NameKorean;

        public WeaponNames Weapon;
        public int Priority;
        public float Angle;

        public bool UseCustomPos;
        public bool RegisterTargets;
        public bool BlockEnchantCore;
        public bool CanNotAvoid;
        public bool IsNotCritical;
        public bool IsNotDamageReduction;

        public AttackEntityTypes AttackEntityType;

        //히트마크 범위 설정
        public HitmarkAreaTypes AreaType;
        public Vector2 BoxSize;
        public float CircleRadius;

        public CharacterNames CharacterName;

        public ProjectileNames ProjectileName;

        //히트마크 공격 방식
        public AttackMethods AttackMethod;
        public int AttackOrder;             //몇번째 공격인지 (어떤 메서드를 사용하느냐에 따라 사용되지 않는 속성일 수 있음)
        public bool CanAttackWhileDead;     //죽었을 시 공격 가능

        //공격 가능한 타겟 (팀 속성에 따라서 달라지는 비율이 있을 수 있음, 투사체 무력화에 대한 설정)
        public HitmarkAreaTypes AttackableAreaType;
        public Vector2 AttackableBoxSize;
        public float AttackableCircleSize;
        public float AttackableAngle;

        //히트마크 데미지 설정
        public CoreTypes DamageCore;

        public CoreNames[] LinkedCores;
        public GearNames LinkedGear;
        public StackNames LinkedStack;
        public TraitNames LinkedTrait;
        public EnhanceNames LinkedEnhance;

        public bool BlockAnimationDamage;
        public LayerMask DamageLayer;
        public bool IsDamageSelf;

        public DamageTypes DamageType;
        public int Damage;
        public int[] GradeAddDamages;
        public int LevelAddDamage;

        public ProportionalTypes ProportionalType;
        public HitmarkNames ProportionalHitmark;    //체력 / 체력, 마나 / 마나
        public StatNames ProportionalStat;          //체력 / 스탯, 마나 / 스탯
        public int ProportionalIndex;
        public float ProportionalMinValue;
        public float ProportionalValue;
        public float ProportionalAddValue;

        //충전
        public float StartCharge;         //충전량 최소치
        public float MinCharge;           //차지 가능 최소 시간
        public float MaxCharge;           //차지 최대 시간
        public bool AutoCharged;          //누르는 시간동안 계속해서 최소시간을 맞춘 상태로 유지한채 쌓임
        public bool IgnoreFloatyText;     //차지 할 시 나와야 할 게이지를 없앰
        public bool ChargeMaxFloatyText;  //최대 차지 시 나와야 할 게이지를 따로 만듦 최소시간 게이지 -> 최대시간 게이지 순으로 나옴
        public bool UseCancel;            //업 했을 때 공격을 하지 않고 그 상태를 유지함 (ex. 두툴두툴 참치 충전 공격)
        public float CancelDelayTime;

        public int CommandManaCost;
        public int ManaCost;
        public int AttackManaCost;
        public int ManaRecovery;

        //쿨타임
        public CooldownTypes CooldownType;
        public float CooldownTime;

        //투사체 관련
        public bool UseAmmo;
        public int LoadedAmmos;         //탄창 수
        public int ReloadAmmoCount;     //재장전으로 돌아가는 탄창 수
        public ProjectileReloadTypes ReloadType;
        public float ReloadDuration;
        public bool UseReloadAnimation;

        //타수
        public AttackHitTypes HitType;        //다단히트
        public float DelayTime;         //시전 딜레이 -> DelayTime만큼 Delay 됨 / 츄파츕스의 10 hit 충돌이 남아있을 수 있기 때문에 Duration시간을 조정해줘야함
        public float Duration;          //유지 시간 -> Duration이 끝나고 히트마크를 종료함
        public float Interval;          //다단히트 시 n초마다 히팅
        public int HitCount;            //다단히트 횟수 설정
        public int AddHitCount;         //스텟이랑 도감에 따라 추가될 히트
        public int MaxHitCount;         //스텟이랑 도감에 따라 최대 추가될 히트

        //버프
        public BuffNames CommandBuff;       //커맨드 버프 -> 히트 마크 자체가 실행될 때 가해지는 버프
        public BuffNames AnimationBuff;     //애니메이션 버프 -> 애니메이션이 촬영될 때 가해지는 버프
        public BuffNames ActivateBuff;      //Activate 버프 -> 광역기나 점진적각성 스킬에서 버프 타입 설정 -> 적용될 타겟에게 이펙트 발동
        public BuffNames AttackBuff;        //공격 성공 버프 -> 버프를 공격하면 적용되는 버프 말그대로 공격버프
        public BuffNames ReleaseBuff;       //해제 버프 -> 컨트롤러의 버프를 해제할 수 있는 버프
        public BuffNames DamageBuff;        //데미지 버프
        public BuffNames EnhanceBuff;       //강화 버프 -> 단일기 강화 버프 만들어줌 (기어나 아이템을 장착 했을 때)
        public StackNames AppliedTargetStack;

        //FV 설정
        public FVNames CommandFV;        //커맨드 FV -> 발동 시 플레이어, or 몬스터가 모션을 취함
        public FVNames ActivateFV;       //Activate FV -> 발동시키는 타겟이 모션을 취함
        public FVNames AttackEventFV;       //공격시 FV -> 공격 하려는 대상이 모션을 취함 (히트마크 : 히트박스 판정 범위 안에 누군가 있는지 체크해서 모션을 취해줌, 투사체 : 투사체가 실행되어질 때 모션을 취해줌)
        public FVNames AttackSuccessFV;       //공격성공시 FV -> 공격에 성공하면 발동시키는 타겟이 모션을 취해야 함 (히트마크 : 히트 마크가 발동되어졌을 때 'DivideDamageToTarget' 에 의해 데미지 판정이 이루어지면 FV가 적용됨, 투사체 : 여러 개일 경우 단 한 번만 실행되는 문제가 있음)
        public FVNames DamageFV;        //피격시FV -> 데미지가 들어간 대상이 모션을 취함
        public bool StopTargetFVOnAttack;

        /// <summary>
        /// 공격 중단 시 적용될 리퍼블릭 FV
        /// </summary>
        public FVNames RepulsiveFVOnStopTargetFV;

        public string ActivateSFX;
        public string AttackSFX;
        public string FirstDamageSFX;
        public string IntervalDamageSFX;
        public float DamageSFXWaitTime;
        public string DamageSFX;

        //VFX 관련
        public string ActivateVFX;                      //리스폰 VFX
        public VFXSpawnPoints ActivateVFXSpawnPoint;    //리스폰 위치 지정

        public string AttackVFX;
        public VFXSpawnPoints AttackVFXSpawnPoint;      //공격시 VFX 위치 지정

        public string DamageVFX;                        //타겟에게 붙는 VFX
        public VFXSpawnPoints DamageVFXSpawnPoint;      //타겟에게 붙는 VFX 위치 지정
        public bool IgnoreDamageCharacterVFX;

        //문자 관련 데이터
        public string NameString;
        public string WeaponString;
        public string CharacterString;
        public string ProjectileString;

        public string AttackMethodString;

        public string DamageCoreString;
        public string[] LinkedCoreString;
        public string LinkedGearString;
        public string LinkedStackString;
        public string LinkedTraitString;
        public string LinkedEnhanceString;

        public string DamageTypeString;

        public string ProportionalTypeString;
        public string ProportionalHitmarkString;
        public string ProportionalStatString;

        public string CommandBuffString;
        public string AnimationBuffString;
        public string ActivateBuffString;
        public string AttackBuffString;
        public string ReleaseBuffString;
        public string DamageBuffString;
        public string EnhanceBuffString;
        public string AppliedTargetStackString;

        public string CommandFVString;
        public string ActivateFVString;
        public string AttackEventFVString;
        public string AttackSuccessFVString;
        public string DamageFVString;

        public string RepulsiveFVOnStopTargetFVString;

        /// <summary>
        /// 문자열 필드를 변환할 시 사용하는 함수
        /// </summary>
        public void SetString()
        {
            // Validate reads only the string fields, so this must run after enum fields change and
            // before Validate is relied on.
            NameString = Name.ToString();

            // 이 히트마크에 지정되지 않은 무기에 대한 잘못된 문자열을 사용하지 않도록 조건문 작성
            if (EnumChecker.IsWeapon(Weapon))
            {
                // When EnumChecker rejects the value, WeaponString keeps its previous content, and
                // Validate later parses that old name back into Weapon.
                WeaponString = Weapon.ToString();
            }

            if (EnumChecker.IsCharacter(CharacterName))
            {
                // Same rule as for Weapon: a rejected value leaves the old string, which Validate
                // reads back into CharacterName.
                CharacterString = CharacterName.ToString();
            }

            if (EnumChecker.IsProjectile(ProjectileName))
            {
                // Same rule as for Weapon: a rejected value leaves the old string, which Validate
                // reads back into ProjectileName.
                ProjectileString = ProjectileName.ToString();
            }

            DamageTypeString = DamageType.ToString();

            ProportionalTypeString = ProportionalType.ToString();

            ProportionalHitmarkString = ProportionalHitmark.ToString();
            ProportionalStatString = ProportionalStat.ToString();

            AttackMethodString = AttackMethod.ToString();

            CommandBuffString = CommandBuff.ToString();
            AnimationBuffString = AnimationBuff.ToString();
            ActivateBuffString = ActivateBuff.ToString();
            AttackBuffString = AttackBuff.ToString();
            ReleaseBuffString = ReleaseBuff.ToString();
            DamageBuffString = DamageBuff.ToString();
            EnhanceBuffString = EnhanceBuff.ToString();

            CommandFVString = CommandFV.ToString();
            ActivateFVString = ActivateFV.ToString();
            AttackEventFVString = AttackEventFV.ToString();
            DamageFVString = DamageFV.ToString();
            RepulsiveFVOnStopTargetFVString = RepulsiveFVOnStopTargetFV.ToString();

            AttackSuccessFVString = AttackSuccessFV.ToString();
            AppliedTargetStackString = AppliedTargetStack.ToString();

            DamageCoreString = DamageCore.ToString();

            if (LinkedCores == null)
            {
                // A null LinkedCores array is written as a single "None" entry, so
                // LinkedCoreString is never null after this method.
                LinkedCoreString = new string[]
                {
                    "None",
                };
            }
            else
            {
                LinkedCoreString = LinkedCores.GetStringArray<CoreNames>();
            }

            LinkedGearString = LinkedGear.ToString();
            LinkedStackString = LinkedStack.ToString();
            LinkedTraitString = LinkedTrait.ToString();
            LinkedEnhanceString = LinkedEnhance.ToString();
        }

        /// <summary>
        /// 문자열 필드를 열거형으로 변환하고 오류를 출력하는 함수
        /// </summary>
        public void Validate()
        {
            // TID changes only when NameString parses. On failure the previous TID stays, and the
            // error reports whatever Name currently holds.
            if (EnumConverter.ConvertTo(ref this.Name, NameString))
            {
                this.TID = this.Name.Enum32ToInt();
            }
            else
            {
                Log.Error("{0}, Failed Convert String.",
                    this.Name.ToLogString());
            }

            // Each field is converted on its own: a failure is logged and the remaining fields are
            // still processed.
            if (!EnumConverter.ConvertTo(ref this.Weapon, WeaponString))
            {
                Log.Error("{0}, Failed Convert 'Weapon' String.",
                    Name.ToLogString(),
                    WeaponString);
            }

            if (!EnumConverter.ConvertTo(ref this.CharacterName, CharacterString))
            {
                Log.Error("{0}, Failed Convert 'Character' String.",
                    Name.ToLogString(),
                    CharacterString);
            }

            if (!EnumConverter.ConvertTo(ref this.ProjectileName, ProjectileString))
            {
                Log.Error("{0}, Failed Convert 'Projectile' String.",
                    Name.ToLogString(),
                    ProjectileString);
            }

            if (!EnumConverter.ConvertTo(ref this.AttackMethod, AttackMethodString))
            {
                Log.Error("{0}, Failed Convert 'AttackMethod' String. {1}",
                    Name.ToLogString(),
                    AttackMethodString);
            }

            if (!EnumConverter.ConvertTo(ref this.DamageType, DamageTypeString))
            {
                Log.Error("{0}, Failed Convert 'DamageType' String. {1}",
                    Name.ToLogString(),
                    DamageTypeString);
            }

            if (!EnumConverter.ConvertTo(ref this.ProportionalType, ProportionalTypeString))
            {
                Log.Error("{0}, Failed Convert 'ProportionalType' String. {1}",
                    Name.ToLogString(),
                    ProportionalTypeString);
            }

            if (!EnumConverter.ConvertTo(ref this.ProportionalHitmark, ProportionalHitmarkString))
            {
                Log.Error("{0}, Failed Convert 'ProportionalHitmark' String. {1}",
                    Name.ToLogString(),
                    ProportionalHitmarkString);
            }

            if (!EnumConverter.ConvertTo(ref this.ProportionalStat, ProportionalStatString))
            {
                Log.Error("{0}, Failed Convert 'ProportionalStat' String. {1}",
                    Name.ToLogString(),
                    ProportionalStatString);
            }

            if (!EnumConverter.ConvertTo(ref this.CommandBuff, CommandBuffString))
            {
                Log.Error("{0}, Failed Convert 'CommandBuff' String. {1}",
                    Name.ToLogString(),
                    CommandBuffString);
            }

            if (!EnumConverter.ConvertTo(ref this.AnimationBuff, AnimationBuffString))
            {
                Log.Error("{0}, Failed Convert 'AnimationBuff' String. {1}",
                    Name.ToLogString(),
                    AnimationBuffString);
            }

            if (!EnumConverter.ConvertTo(ref this.ActivateBuff, ActivateBuffString))
            {
                Log.Error("{0}, Failed Convert 'ActivateBuff' String. {1}",
                    Name.ToLogString(),
                    ActivateBuffString);
            }

            if (!EnumConverter.ConvertTo(ref this.AttackBuff, AttackBuffString))
            {
                Log.Error("{0}, Failed Convert 'AttackBuff' String. {1}",
                    Name.ToLogString(),
                    AttackBuffString);
            }

            if (!EnumConverter.ConvertTo(ref this.ReleaseBuff, ReleaseBuffString))
            {
                Log.Error("{0}, Failed Convert 'ReleaseBuff' String. {1}",
                    Name.ToLogString(),
                    ReleaseBuffString);
            }

            if (!EnumConverter.ConvertTo(ref this.DamageBuff, DamageBuffString))
            {
                Log.Error("{0}, Failed Convert 'DamageBuff' String. {1}",
                    Name.ToLogString(),
                    DamageBuffString);
            }

            if (!EnumConverter.ConvertTo(ref this.EnhanceBuff, EnhanceBuffString))
            {
                Log.Error("{0}, Failed Convert 'EnhanceBuff' String. {1}",
                    Name.ToLogString(),
                    EnhanceBuffString);
            }

            if (!EnumConverter.ConvertTo(ref this.CommandFV, CommandFVString))
            {
                Log.Error("{0}, Failed Convert 'CommandFV' String. {1}",
                    Name.ToLogString(),
                    CommandFVString);
            }

            if (!EnumConverter.ConvertTo(ref this.ActivateFV, ActivateFVString))
            {
                Log.Error("{0}, Failed Convert 'ActivateFV' String. {1}",
                    Name.ToLogString(),
                    ActivateFVString);
            }

            if (!EnumConverter.ConvertTo(ref this.AttackEventFV, AttackEventFVString))
            {
                Log.Error("{0}, Failed Convert 'AttackEventFV' String. {1}",
                    Name.ToLogString(),
                    AttackEventFVString);
            }

            if (!EnumConverter.ConvertTo(ref this.AttackSuccessFV, AttackSuccessFVString))
            {
                Log.Error("{0}, Failed Convert 'AttackSuccessFV' String. {1}",
                    Name.ToLogString(),
                    AttackSuccessFVString);
            }

            if (!EnumConverter.ConvertTo(ref this.DamageFV, DamageFVString))
            {
                Log.Error("{0}, Failed Convert 'DamageFV' String. {1}",
                    Name.ToLogString(),
                    DamageFVString);
            }

            if (!EnumConverter.ConvertTo(ref this.RepulsiveFVOnStopTargetFV, RepulsiveFVOnStopTargetFVString))
            {
                Log.Error("{0}, Failed Convert 'RepulsiveFVOnStopTargetFV' String. {1}",
                    Name.ToLogString(),
                    RepulsiveFVOnStopTargetFVString);
            }

            if (!EnumConverter.ConvertTo(ref this.AppliedTargetStack, AppliedTargetStackString))
            {
                Log.Error("{0}, Failed Convert 'AppliedTargetStack' String. {1}",
                    Name.ToLogString(),
                    AppliedTargetStackString);
            }

            if (!EnumConverter.ConvertTo(ref this.DamageCore, DamageCoreString))
            {
                Log.Error("{0}, Failed Convert 'DamageCore' String. {1}",
                    Name.ToLogString(),
                    DamageCoreString);
            }

            // Converts the whole string array back into LinkedCores in one call.
            if (!EnumConverter.ConvertTo(ref LinkedCores, LinkedCoreString))
            {
                Log.Error("{0}, Failed Convert 'LinkedCores' String. {1}",
                    Name.ToLogString(),
                    LinkedCoreString);
            }

            if (!EnumConverter.ConvertTo(ref LinkedGear, LinkedGearString))
            {
                Log.Error("{0}, Failed Convert 'LinkedGear' String. {1}",
                    Name.ToLogString(),
                    LinkedGearString);
            }

            if (!EnumConverter.ConvertTo(ref LinkedStack, LinkedStackString))
            {
                Log.Error("{0}, Failed Convert 'LinkedStack' String. {1}",
                    Name.ToLogString(),
                    LinkedStackString);
            }

            if (!EnumConverter.ConvertTo(ref LinkedTrait, LinkedTraitString))
            {
                Log.Error("{0}, Failed Convert 'LinkedTrait' String. {1}",
                    Name.ToLogString(),
                    LinkedTraitString);
            }

            if (!EnumConverter.ConvertTo(ref LinkedEnhance, LinkedEnhanceString))
            {
                Log.Error("{0}, Failed Convert 'LinkedEnhance' String. {1}",
                    Name.ToLogString(),
                    LinkedEnhanceString);
            }
        }
    }
}
