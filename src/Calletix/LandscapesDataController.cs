using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 造景物库存：每个造景物 id 一个 LandscapeStoreData，挂在以 id 命名的子物体上（LandscapeStoreData
    /// 从物体名读 id）。Records are created on first request.
    /// </summary>
    public class LandscapesDataController : MonoBehaviour
    {
        // ES3 reassigns this on load, so it stays a plain settable field.
        public static LandscapesDataController instance;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void OnEnable()
        {
            MessageDispatcher.AddListener("OnLoadDone", OnLoadDone, true);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("OnLoadDone", OnLoadDone, true);
        }

        /// <summary>
        /// Never null: a missing record is created with the catalogue's skin thresholds.
        /// </summary>
        public LandscapeStoreData GetLandscapeStoreData(int id)
        {
            var recordName = id.ToString();
            foreach (Transform child in transform)
            {
                var storeData = child.GetComponent<LandscapeStoreData>();
                if (child.name == recordName && storeData != null)
                {
                    return storeData;
                }
            }

            var record = new GameObject(recordName);
            record.transform.SetParent(transform, false);
            var newStoreData = record.AddComponent<LandscapeStoreData>();
            newStoreData.id = id;
            var landscapeObject = LandscapeDatabase.instance.GetLandscapeObjectByID(id);
            newStoreData.skinExpList = landscapeObject != null ? landscapeObject.skinExpList : new List<float>();
            return newStoreData;
        }

        /// <summary>
        /// 放回仓库
        /// </summary>
        public void AddLandscapeStoreData(int id)
        {
            GetLandscapeStoreData(id).number += 1;
        }

        /// <summary>
        /// 购买：库存和购买次数各加一
        /// </summary>
        public void BuyLandscapeStoreData(int id)
        {
            var storeData = GetLandscapeStoreData(id);
            storeData.number += 1;
            storeData.purchasedCount += 1;
        }

        public void AddDemoRewardLandscape(int id)
        {
            BuyLandscapeStoreData(id);
            Debug.Log($"[LandscapesDataController] Demo reward landscape added: {id}");
        }

        /// <summary>
        /// Offline time (or the +1 hour cheat) grows the exp of every record; achievements are
        /// checked once the skins have been applied.
        /// </summary>
        private void OnLoadDone(IMessage message)
        {
            var timePassed = message.Data == null ? 0L : Convert.ToInt64(message.Data);

            foreach (var landscapeObject in LandscapeDatabase.instance.landscapeObjects)
            {
                GetLandscapeStoreData(landscapeObject.id);
            }

            foreach (var storeData in GetComponentsInChildren<LandscapeStoreData>(true))
            {
                storeData.Init(timePassed);
            }

            StartCoroutine(CheckAchievements());
        }

        /// <summary>
        /// LandscapeStoreData applies its skins one second after the title closes, so this waits a
        /// little longer.
        /// </summary>
        private IEnumerator CheckAchievements()
        {
            while (UIManager.instance.IsTitleActive())
            {
                yield return null;
            }

            yield return new WaitForSeconds(1.5f);

            var records = GetComponentsInChildren<LandscapeStoreData>(true)
                .Where(x => LandscapeDatabase.instance.GetLandscapeObjectByID(x.id) != null).ToList();
            SteamAchievements.Instance.CheckHasLandscapeCount(records.Count(x => x.HasLandscape()));
            SteamAchievements.Instance.CheckAllUnlockedPlants(records.Count(x => x.IsPlant() && x.HasLandscape() && x.IsAllSkinsUnlocked()));
        }
    }
}
