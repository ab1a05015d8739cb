using ObmeRix.Data;
using ObmeRix.Data.Game;
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// 장비 자판기
	/// </summary>
	public class GearVendingMachine : MapObject
	{
		public GachaNames GachaName;
		public bool IsShowPickedGear; //뽑힌 장비 정보를 보여줄 것인지.
		public XSpriteRenderer ActiveGearRenderer;
		public GearBoxSensor GearBoxSensor;
		public Transform UIDetailsPoint;

		private int _pickedGearTID;
		private GearNames _pickedGearName;
		private GearData _pickedGearData;
		private UIGearDetails _details;
		private bool _isPlayingAnimation;
		private bool _isNearByPlayer;
		// [ 오토 함수 ] ---------------------------------------------------------------------------

		public override void AutoGetComponents()
		{
			GearBoxSensor = GetComponentInChildren<GearBoxSensor>();
			UIDetailsPoint = transform.Find("UIDetailsPoint");
		}

		public override void AutoNaming()
		{
		}

		// [ Event 관련 함수 ] ---------------------------------------------------

		protected override void RegisterGlobalEvent()
		{
			base.RegisterGlobalEvent();
			GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
		}

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();
			GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
		}
		/// <summary>
		/// Runs once the player spawns. A machine that rolls no grade despawns, so a live machine
		/// always has a gear picked.
		/// </summary>
		private void OnPlayerCharacterSpawned()
		{
			// 배치될 장비 등급 선정
			GradeNames gradeName = PickGrade();

			// 가차에서 등급이 나오지 않았으면
			if (gradeName == GradeNames.None)
			{
				// 아이템 박스 디스폰
				Despawn();
				return;
			}
			else
			{
				// 배치될 장비 선정
				PickGear(gradeName);
			}

			// 가격 표시
			if (_sensor != null && _sensor.TrySpawnPriceInteraction())
			{
				// The price is shown only when the sensor agrees to spawn the price interaction.
				_sensor.SpawnPriceInteraction(Currency, Price);
			}
		}
		// ----------------------------------------------------------------------

		public override bool TryOperate(Character character)
		{
			// 조작이 가능 한 경우
			if (base.TryOperate(character))
			{
				// 가격이 층분한지 확인
				bool check = GameApp.data.currency.TryUseWithUI(Currency, Price);

				//가격이 층분한 경우
				if (check == true)
				{
					// 보유하지 않은 장비인 경우
					if (!GameApp.data.gear.ContainsKey(_pickedGearName))
					{
						// A gear not yet owned can always be bought.
						return true;
					}

					// 배치할 장비가 최대 레벨이 아닌 경우
					if (!GearEx.CheckMaxLevel(JsonDataManager.FindGearDataClone(_pickedGearName)))
					{
						// An owned gear can be bought again only while it is below its max level.
						return true;
					}

					// `최대치에 도달한 장비`라는 부유문자 연출
					SpawnWarningFloatyText();
				}
			}

			// 상호작용 지시기에게 거부되었음을 알림
			if (_sensor != null)
			{
				// Reached when the base refuses, when the currency check fails, or when the owned
				// gear is already at max level.
				_sensor.PressPriceInteraction();
			}
			OnFailureAcquireGear();

			return false;
		}

		public override void Operate()
		{
			GameApp.data.currency.Use(Currency, Price);

			base.Operate();

			AddGear();

			// Blocks the details popup until Operated clears this flag.
			_isPlayingAnimation = true;
		}

		// 기본적인 조작 사항 처리는 마무리 되었으며, 후행작업이 남아있을 떄 사용.
		public override void Operated()
		{
			base.Operated();

			// 무한 조작 가능인 경우
			if(UseInfiniteOperation)
            {
				// Re-arms the machine for another purchase. AddGear turns UseInfiniteOperation off
				// at max level, so a maxed machine stays operated.
				_isOperated = false;
            }

			_isPlayingAnimation = false;
		}

		// 애니메이션 조작 이벤트(e_operate)
		public override void OnAnimationOperateEvent()
		{
			// 획득할 장비 정보를 보여주지 않는 설정이라면
			if (!IsShowPickedGear)
			{
				// When the pick is hidden, the icon is revealed only here, at the animation event.
				// Otherwise PickGear already set it.
				SetAcqurieGearSprite(_pickedGearName);
			}

			// 장비 획득 성공
			OnSuccessAcquireGear();

			// 디테일을 보여주고 있었다면
			if (_pickedGearName != GearNames.None)
			{
				DespawnUIGearDetails();
			}

			// Clears _isPlayingAnimation before the state exit below checks whether the details
			// popup may return.
			Operated();
		}

		// 조작(애니메이션) 상태 종료 상황의 변화 후 조건을 판단하여 Event 함수 호출 필요하면..
		public override void OnAnimatorOperateStateExit()
		{
			base.OnAnimatorOperateStateExit();

			// 장비 상세정보 창이 스폰 가능한 상황이라면
			if (TrySpawnUIGearDetails())
			{
				// 장비 상세 정보창 스폰
				SpawnUIGearDetails();
			}
		}

		/// <summary>
		/// PickGear fills name, data and TID together. TrySpawnUIGearDetails reads _pickedGearData.
		/// </summary>
		protected void PickGear(GradeNames gradeName)
		{
			GearDeck deck = new GearDeck();
			deck.GearType = GearTypes.Gear;
			deck.GradeName = gradeName;

			_pickedGearName = deck.PickCandidateName();
			_pickedGearData = JsonDataManager.FindGearDataClone(_pickedGearName);
			_pickedGearTID = _pickedGearData.TID;

			// 획득한 장비 정보를 보여줄 설정이라면
			if (IsShowPickedGear)
			{
				SetAcqurieGearSprite(_pickedGearName);
			}
		}

		/// <summary>
		/// Returns true only when the random value is below the player's rate. For example, a rate
		/// of 0.25 passes on a roll of 0.1 and fails on 0.3. A rate of zero never passes.
		/// </summary>
		private bool CheckLegendaryGearStat()
		{
			float legendaryGearRate = StatEx.FindPlayerValue(StatNames.GearLegendaryRate);

			if (ValueTypeEx.IsZero(legendaryGearRate))
			{
				return false;
			}

			if (legendaryGearRate <= RandomEx.GetFloatValue())
			{
				return false;
			}

			return true;
		}

		private bool ContainsAllGearsWithGrade(GradeNames gradeName)
        {
			// The deck returning None means no candidate is left for that grade.
			return new GearDeck { GearType = GearTypes.Gear, GradeName = gradeName }.PickCandidateName() == GearNames.None;
		}

		private GradeNames PickGrade()
		{
			// The legendary override needs both a passing roll and a legendary candidate.
			// Otherwise the gacha table decides.
			if (CheckLegendaryGearStat() && !ContainsAllGearsWithGrade(GradeNames.Legendary))
			{
				return GradeNames.Legendary;
			}

			// 등급 결정
			return GachaEx.GachaGearGrade(GachaName);
		}

		protected void AddGear()
		{
			GearData pickedGearBaseData = JsonDataManager.FindGearDataClone(_pickedGearName);

			if (pickedGearBaseData == null)
			{
				return;
			}

			// 최대 레벨이 있는 장비 (Persistent-O)
			if (pickedGearBaseData.MaxLevel > 0)
			{
				XGear gear;

				// 장비가 이미 존재하고 있다면
				if (GameApp.data.gear.ContainsKey(_pickedGearTID))
				{
					// 이미 보유한 장비라면
					gear = GameApp.data.gear.Find(_pickedGearTID);
					// The notice is sent before the upgrade, so it shows the level to come. Level
					// 2 becomes 3, and a new gear shows 1.
					GlobalEvent<GearNames, int>.Send(GlobalEventType.UI_GEAR_NOTICE_OPEN, _pickedGearName, gear.Level + 1);
					GameApp.data.gear.Upgrade(_pickedGearName);
				}
				else
				{
					GlobalEvent<GearNames, int>.Send(GlobalEventType.UI_GEAR_NOTICE_OPEN, _pickedGearName, 1);
					GameApp.data.gear.Add(_pickedGearName);
				}

				// 레벨 최대 값에 이르렀다면
				gear = GameApp.data.gear.Find(_pickedGearTID);
				if (gear.Level >= pickedGearBaseData.MaxLevel)
				{
					// 장비 자판기 Operate 바로 비활성화
					Lock();

					// 조작 무한 가능 설정 비활성화
					UseInfiniteOperation = false;

					// 센서 send 비 활성화
					if (_sensor != null)
					{
						_sensor.Lock();

						// 가격 상호작용 비활성화
						_sensor.DespawnPriceInteraction();

						// 상호작용 disspawn
						_sensor.DespawnInteraction();
					}
				}
			}
			// 습득만으로도 적용되는 장비 (Persistent-X)
			else
			{
				GlobalEvent<int>.Send(GlobalEventType.PLAYER_GEAR_APPLIED, _pickedGearTID);
			}
		}
		// 장비 획득 성공
		private void OnSuccessAcquireGear()
		{
			if (ActiveGearRenderer != null)
			{
				ActiveGearRenderer.SetHitEffectColor(Color.white);
				ActiveGearRenderer.StartHitEffect(0.1f);
				ActiveGearRenderer.PunchScale1Rewind();
			}
		}

		// 장비 획득 실패
		private void OnFailureAcquireGear()
		{
			if (ActiveGearRenderer != null)
			{
				ActiveGearRenderer.SetHitEffectColor(Color.red);
				ActiveGearRenderer.StartHitEffect(0.1f);
				ActiveGearRenderer.PunchPosition1Rewind();
			}
		}

		private void SetAcqurieGearSprite(GearNames gearName)
		{
			// The sprite key is the lower-cased enum name after "gear_icon_".
			Sprite sprite = ResourcesManager.LoadSprite("gear_icon_" + gearName.ToString().ToLower());
			if (sprite != null && ActiveGearRenderer != null)
			{
				ActiveGearRenderer.SetSprite(sprite);
			}
		}

		// 센서에 들어갔다
		public override void OnEnterPlayerSensor()
		{
			base.OnEnterPlayerSensor();
			_isNearByPlayer = true;

			// 보상 아이템 상세 정보 팝업 스폰
			if (TrySpawnUIGearDetails())
			{
				SpawnUIGearDetails();
			}
		}

		// 센서를 나갔다
		public override void OnExitPlayerSensor()
		{
			base.OnExitPlayerSensor();
			_isNearByPlayer = false;

			// 보상 아이템 상세 정보창 디스폰
			DespawnUIGearDetails();
		}

		private void SpawnWarningFloatyText()
		{
			if (CharacterManager.playerCharacter != null &&
				CharacterManager.playerCharacter.floatyTextManager != null)
			{
				CharacterManager.playerCharacter.floatyTextManager.SpawnFloatyWarningText(WarningTypes.GearMaxLevel);
			}
		}

		// // 보상 UI 창 스폰 시도
		private bool TrySpawnUIGearDetails()
		{
			// 박스 센서가 Null인 경우
			if (GearBoxSensor == null)
			{
				return false;
			}

			// 뽑힌 장비 정보 없음
			if (_pickedGearData == null)
			{
				return false;
			}

			// 정보 창이 이미 존재하는 경우
			if (_details != null)
			{
				return false;
			}

			// 장비 증정중인 경우
			if (_isPlayingAnimation)
			{
				return false;
			}

			// 근거리에 캐릭터가 없다면
			if (_isNearByPlayer == false)
			{
				return false;
			}

			// 잠겨 있는 경우
			if (IsLocked == true)
			{
				return false;
			}

			return true;
		}

		private void SpawnUIGearDetails()
		{
			_details = ResourcesManager.SpawnGearDetails(UIDetailsPoint);
			if (_details != null && _pickedGearData != null)
			{
				_details.Setup(_pickedGearData.Name, _pickedGearData.Grade, true, false);
			}
		}

		private void DespawnUIGearDetails()
		{
			if (_details != null)
			{
				_details.Despawn();
				// Nulling the field lets TrySpawnUIGearDetails spawn the popup again.
				_details = null;
			}
		}
	}
}
