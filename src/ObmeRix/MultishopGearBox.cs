using Lean.Pool;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 멀티샵의 장비 박스 객체를 처리한다
	/// 일단은, 3개의 장비/방어구만, 있다고 가정한다.
	/// </summary>
	public class MultishopGearBox : MapObject, IPoolable
	{
		public GachaNames GachaName;
		public GearForSelect[] Gears;
		public XSpriteRenderer BrokenGear;

		private GearNames[] _candidateGearNames;

		private bool _isBroken;
		private bool _isSolo;

		private const int kMultishopGearBoxGearCount = 3;

		public bool IsSolo { get { return _isSolo; } }
		public bool IsBroken { get { return _isBroken; } }


		// [ 초기화 ] ------------------------------------------------------------
		public override void AutoGetComponents()
		{
			Gears = GetComponentsInChildren<GearForSelect>();
			BrokenGear = this.FindComponent<XSpriteRenderer>("Renderer/Broken Gear");
		}

		public override void AutoSetting()
		{
			if (Gears != null)
			{
				for (int i = 0; i < Gears.Length; i++)
				{
					// Each Index matches the gear's position in the GetComponentsInChildren order.
					Gears[i].Index = i;
				}
			}
		}

		// [ Event 관련 함수 ] ---------------------------------------------------

		protected override void RegisterGlobalEvent()
		{
			base.RegisterGlobalEvent();
			GlobalEvent<int>.Register(GlobalEventType.STAGE_RISK_TRAIT_ADDED, OnRiskTraitAdded);
		}

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();
			GlobalEvent<int>.Unregister(GlobalEventType.STAGE_RISK_TRAIT_ADDED, OnRiskTraitAdded);
		}

		private void OnRiskTraitAdded(int riskTriatTID)
		{
			RiskTraitNames riskTraitName = riskTriatTID.IntToEnum32<RiskTraitNames>();
			if (riskTraitName == RiskTraitNames.BrokenGear)
			{
				if (CheckBrokenGear())
				{
					ActivateBrokenGear();
				}
				else
				{
					DeactivateBrokenGear();
				}
			}
			else if (riskTraitName == RiskTraitNames.SoloGear)
			{
				SetSoloGear();
			}
		}

		// ----------------------------------------------------------------------

		public bool TrySpawn()
		{
			// This pick only decides whether the box appears. Operate picks again based on
			// _isSolo.
			if (GameApp.data.stage.ContaisRiskTrait(RiskTraitNames.SoloGear))
			{
				PickCandidateNames(1);
			}
			else
			{
				// 후보군의 개수는 3개까지만 사용한다
				PickCandidateNames(kMultishopGearBoxGearCount);
			}

			// 후보로 None의 장비가 선정되었다면 미 출현 처리
			if (_candidateGearNames.Length > 0 && _candidateGearNames[0] == GearNames.None)
			{
				return false;
			}

			return true;
		}

		public void OnSpawn()
		{
			// Gears stay locked with sensors off until the operate animation spawns them.
			LockCandidates();

            // 부서진 장비 Risk Trait 체크
            if (CheckBrokenGear())
			{
                ActivateBrokenGear();
			}
			else
			{
                DeactivateBrokenGear();
			}

			// 솔로 장비 Risk Trait 체크
			SetSoloGear();
		}

		// [ 오브젝트 작동 ] ---------------------------------------------------------

		public override bool TryOperate(Character character)
		{
			// 조작이 불가능 하다면
			if (!base.TryOperate(character))
			{
				// 상호작용 지시기에게 거부되었음을 알림
				if (_sensor != null)
				{
					_sensor.PressPriceInteraction();
				}

				return false;
			}

			return true;
		}

		public override void Operate()
		{
			// 가격 소모
			GameApp.data.currency.Use(Currency, Price);

			// 솔로 장비 Risk Trait에 의한 연출
			if (_isSolo)
			{
				// Candidates are repicked here, so the names picked at spawn are not the ones
				// shown.
				PickCandidateNames(1);
				SetupCandidates();
				base.Operate();
			}
			else
			{
                PickCandidateNames(kMultishopGearBoxGearCount);
                SetupCandidates();
                base.Operate();

                // 상호작용 지시기 SpawnSecond
                if (TrySpawnSecondInteraction())
                {
                    SpawnSecondInteraction();
                }
            }

			// 부서진 장비 Risk Trait에 의한 연출 종료
			DeactivateBrokenGear();
		}

		// 기본적인 조작 사항 처리는 마무리 되었으며, 후행작업이 남아있을 떄 사용.
		public override void Operated()
		{
			base.Operated();

			// 선정된 후보군을 가지고 조작 후처리
			OperatedCandidates();

			// The second interaction is removed and locked so the box cannot be operated a second
			// time.
			DespawnSecondInteraction();

			// 2차 조작 가능 설정 비 활성화
			if (SecondOperation != null)
			{
				SecondOperation.Lock();
			}
		}

		// 애니메이션 조작 이벤트(e_operate)
		public override void OnAnimationOperateEvent()
		{
			// 장비후보 스폰
			SpawnCandidates();
		}

		// --------------------------------------------------------------------------

		private void LockCandidates()
		{
			for (int i = 0; i < Gears.Length; ++i)
			{
				Gears[i].Lock();
				Gears[i].DeactiveSensor();
			}
		}

		/// <summary>
		/// 장비 개체 후보들을 선정한다. 데이터 결과는 미리 확인될 수 있다.
		/// </summary>
		private void PickCandidateNames(int candidateCount)
		{
			_candidateGearNames = GearEx.PickGearNames(candidateCount, GachaName, IsBroken);
		}

		private bool GetDoubleLevelUp()
		{
			float doubleGearChance = StatEx.FindPlayerValue(StatNames.DoubleGearChance);

			// A zero chance skips the random roll entirely.
			if (ValueTypeEx.IsZero(doubleGearChance) == false)
			{
				// 전리품 2배 증가 옵션 성공
				if (doubleGearChance > RandomEx.GetFloatValue())
				{
					return true;
				}
			}

			return false;
		}

		public void SetCandidates(GearNames[] pickedGears)
		{
			// Unlike SpawnCandidates, this spawns the gears at once and leaves their sensors off.
			_candidateGearNames = pickedGears;

			for (int i = 0; i < Gears.Length; ++i)
			{
				if (i < _candidateGearNames.Length)
				{
					Gears[i].Setup(_candidateGearNames[i], false);
					Gears[i].Spawn();
				}
				else
				{
					Gears[i].Setup(GearNames.None, false);
				}
			}
		}

		/// <summary>
		/// 장비 개체 후보들을 Setup 한다.
		/// </summary>
		private void SetupCandidates()
		{
			// One roll is shared by every gear, so either all candidates are doubled or none are.
			var check = GetDoubleLevelUp();
			for (int i = 0; i < Gears.Length; ++i)
			{
				if (i < _candidateGearNames.Length)
				{
					var gearName = _candidateGearNames[i];

					Gears[i].Setup(gearName, check);
				}
				else
				{
					// Gear slots past the candidate count are cleared to None. Candidates past
					// Gears.Length are ignored.
					Gears[i].Setup(GearNames.None, check);
				}
			}
		}

		private void SpawnCandidates()
		{
			for (int i = 0; i < Gears.Length; ++i)
			{
				if (i < _candidateGearNames.Length)
				{
					// Only slots within the candidate count that pass TrySpawn are shown and made
					// interactive.
					if (Gears[i].TrySpawn())
					{
						Gears[i].Spawn();
						Gears[i].ActiveSensor();
					}
				}
			}
		}

		/// <summary>
		/// 장비 개체 후보들의 조작 후 처리
		/// </summary>
		private void OperatedCandidates()
		{
			for (int i = 0; i < Gears.Length; ++i)
			{
				// 후보 개체들이 출현 가능했을 떄까지만 반영
				if (i < _candidateGearNames.Length)
				{
					Gears[i].ForceOperated();
				}
			}
		}

		// 부서진 장비가 출현합니다
		// Gear List 심화 뽑기
		private bool CheckBrokenGear()
		{
			if (GameApp.data.stage.ContaisRiskTrait(RiskTraitNames.BrokenGear))
			{
				// With the trait present, each call is a fresh coin flip. Spawn and every trait
				// event can therefore flip the broken state.
				if (RandomEx.GetBoolValue())
				{
					return true;
				}
			}

			return false;
		}

		private void ActivateBrokenGear()
		{
			if (BrokenGear != null)
			{
				BrokenGear.SetActive(true);
			}

			_isBroken = true;
		}

		private void DeactivateBrokenGear()
		{
			if (BrokenGear != null)
			{
				BrokenGear.SetActive(false);
			}
			_isBroken = false;
		}

		// 단품 장비
		private void SetSoloGear()
		{
			if (GameApp.data.stage.ContaisRiskTrait(RiskTraitNames.SoloGear))
			{
				// Solo is also a per-box coin flip, re-rolled on each SoloGear trait event.
				_isSolo = RandomEx.GetBoolValue();
			}
			else
			{
				_isSolo = false;
			}
		}

	}
}
