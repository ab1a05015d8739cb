/*
 * When a stage starts, spawns one map object picked from Candidates at this spot, unless this
 * entity's SID is already among the progress data's used objects. The picked index is saved in
 * GamePrefs under one of two keys chosen by IsRisk, so a restart reuses the same candidate instead
 * of drawing again. Risk candidates spawn through GearBoxWithRisk and others through
 * MultishopGearBox; either is despawned when its TrySpawn refuses. Operating the spawned object
 * marks the SID used and deletes the saved index, and releasing this entity deletes it too.
 */
using UnityEngine;

namespace ObmeRix
{
    public class MapObjectGacha : Entity
    {
        public GameObject[] Candidates;

        public XGacha Gacha;

        public bool IsRisk;

        private MapObject _mapObject;

        /// <summary>
        /// There is one key per kind, so all risk instances share one saved index and all other
        /// instances share the other.
        /// </summary>
        private const string RISK_MAP_OBJECT_GAME_PREF_KEY = "RiskGacha";
        private const string MAP_OBJECT_GAME_PREF_KEY = "MapObjectGacha";

        protected override void OnInit()
        {
            base.OnInit();

            Generate();
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            // Clearing the saved index means a later stage start draws again.
            UnregisterGearBox();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        protected void OnStageStarted()
        {
            if (!TrySpawnGearBox())
            {
                return;
            }
            int index = -1;
            // A saved index is used as is; only when none exists is one drawn and saved.
            if (!LoadMapObjectIndex(ref index))
            {
                index = PickMapObjectIndex();
                RegisterGearBox(index);
            }
            // A negative index spawns nothing and deletes the saved key.
            if (index >= 0)
            {
                SpawnGearBox(index);
                OnSpawnMapObject();
            }
            else
            {
                UnregisterGearBox();
            }
        }

        private bool TrySpawnGearBox()
        {
            return !GameApp.data.progress.ContainsUsedObject(this.SID);
        }

        private bool LoadMapObjectIndex(ref int index)
        {
            if (IsRisk)
            {
                if (GamePrefs.HasKey(RISK_MAP_OBJECT_GAME_PREF_KEY))
                {
                    index = GamePrefs.GetInt(RISK_MAP_OBJECT_GAME_PREF_KEY, 0);
                    return true;
                }
            }
            else
            {
                if (GamePrefs.HasKey(MAP_OBJECT_GAME_PREF_KEY))
                {
                    index = GamePrefs.GetInt(MAP_OBJECT_GAME_PREF_KEY, 0);
                    return true;
                }
            }
            return false;
        }

        private int PickMapObjectIndex()
        {
            Gacha.Refresh();
            // Refresh runs before every draw, and the drawn value is used as an index into
            // Candidates.
            return Gacha.Pick();
        }

        private void SpawnGearBox(int index)
        {
            // 재시작시 기어 박스 재시작 부분
            _mapObject = ResourcesManager.Instantiate<MapObject>(Candidates[index].gameObject, this.transform, true);
            if (_mapObject != null)
            {
                // The instance is placed at this spot's origin with no rotation and unit scale.
                _mapObject.localPosition = Vector3.zero;
                _mapObject.transform.localRotation = Quaternion.identity;
                _mapObject.localScale = Vector3.one;
                if (IsRisk)
                {
                    GearBoxWithRisk gearBoxWithRisk = _mapObject.GetComponent<GearBoxWithRisk>();
                    if (gearBoxWithRisk != null)
                    {
                        if (gearBoxWithRisk.TrySpawn())
                        {
                            gearBoxWithRisk.Spawn();
                        }
                        else
                        {
                            gearBoxWithRisk.Despawn();
                        }
                    }
                    else
                    {
                        // A risk candidate without GearBoxWithRisk is spawned directly, with no
                        // TrySpawn check.
                        _mapObject.Spawn();
                    }
                }
                else
                {
                    DoSpawnGearBox();
                }
            }
        }

        private void DoSpawnGearBox()
        {
            MultishopGearBox multishopGearBox = _mapObject.GetComponent<MultishopGearBox>();
            // Non-risk candidates go through MultishopGearBox's TrySpawn, and a refused box is
            // despawned.
            if (multishopGearBox.TrySpawn())
            {
                multishopGearBox.Spawn();
            }
            else
            {
                multishopGearBox.Despawn();
            }
        }

        private void OnSpawnMapObject()
        {
            // After operating, the SID is marked used, so later stage starts skip this spot.
            if (_mapObject != null)
            {
                // 기어박스를 오픈한 아이템 사용하기 목록에 추가
                _mapObject.AddOnOperateEvent(AddUsedObject);

                // 기어 박스 세팅 지우기
                _mapObject.AddOnOperateEvent(UnregisterGearBox);
            }
        }

        public MapObject GetSpawnedMapObject()
        {
            return _mapObject;
        }

        private void AddUsedObject()
        {
            GameApp.data.progress.AddUsedObject(this.SID);
        }

        private void RegisterGearBox(int index)
        {
            if (IsRisk)
            {
                GamePrefs.SetInt(RISK_MAP_OBJECT_GAME_PREF_KEY, index);
                GamePrefs.AddLocalKey(RISK_MAP_OBJECT_GAME_PREF_KEY);
            }
            else
            {
                GamePrefs.SetInt(MAP_OBJECT_GAME_PREF_KEY, index);
                GamePrefs.AddLocalKey(MAP_OBJECT_GAME_PREF_KEY);
            }
        }

        private void UnregisterGearBox()
        {
            if (IsRisk)
            {
                GamePrefs.Delete(RISK_MAP_OBJECT_GAME_PREF_KEY);
            }
            else
            {
                GamePrefs.Delete(MAP_OBJECT_GAME_PREF_KEY);
            }
        }
    }
}
