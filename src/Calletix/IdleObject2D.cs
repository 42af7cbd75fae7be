/*
 * Gives an IdleObject its on-screen 2D body: it shows the sprite, picks materials from the
 * mutation and fear flags, feeds the object when Food touches its trigger, and handles clicks for
 * selling, selecting and sound. Init must be called after spawning. It stores the IdleObject that
 * nearly every later step reads, sets the materials, and starts a coroutine that retries the
 * SplineMoveInitializer. InitAllMaterials caches isFear, and SetSelected reads that cached value.
 * Because of this, selection outlines follow the last material refresh. That refresh also runs
 * again whenever an OnUIOptionClose message arrives while the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using Sonity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Calletix
{
    public class IdleObject2D : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Set by Init; UpdateCustomName and the message form of InitAllMaterials skip their work
        /// while it is null.
        /// </summary>
        [Header("引用")] public IdleObject idleObject;

        [SerializeField] private DamageNumberHelper damageNumberHelper;
        /// <summary>
        /// Update keeps this at emojiOffset from the object with no rotation every frame;
        /// SetSelected turns it on but nothing here turns it off.
        /// </summary>
        [SerializeField] private GameObject emoji;

        [SerializeField] private GameObject customName;
        [SerializeField] private TextMeshPro customNameText;

        [Header("图片")] [SerializeField] private SpriteRenderer sr;

        /// <summary>
        /// Offset in world space, also drawn as a green gizmo sphere in the editor.
        /// </summary>
        [SerializeField] private Vector2 emojiOffset;

        /// <summary>
        /// When true and DataManager.guideOutput is positive, touching food pays money instead of
        /// feeding.
        /// </summary>
        [Header("特殊")] [SerializeField] private bool canGenerateMoney;
        /// <summary>
        /// InitAllMaterials overwrites this from IdleObject.IsFear, so the inspector value only
        /// lasts until the first refresh.
        /// </summary>
        [SerializeField] private bool isFear;

        /// <summary>
        /// Awake fills this from every SpriteRenderer under the Model child, inactive ones
        /// included; InitAllMaterials swaps the material on all of them.
        /// </summary>
        [HideInInspector] public List<SpriteRenderer> allSpriteRenderers = new List<SpriteRenderer>();
        /// <summary>
        /// Kept as set in the inspector when non-empty; otherwise Awake fills it with the same
        /// Model renderers as allSpriteRenderers.
        /// </summary>
        public List<SpriteRenderer> maskSpriteRenderers = new List<SpriteRenderer>();

        /// <summary>
        /// When true, Init replaces the sprite on sr with idle.icon.
        /// </summary>
        [Header("配置")] [SerializeField] private bool autoSprite = true;

        /// <summary>
        /// 无 means no click sound, 特殊 plays sfxEvent, and any other value indexes
        /// RM.instance.insectClickSfx by its enum number.
        /// </summary>
        [Header("音效")] [SerializeField] private SfxType sfxTypeEnum = SfxType.无;
        [SerializeField] private SoundEvent sfxEvent;

        /// <summary>
        /// Missing sr or damageNumberHelper references are only logged here; execution goes on.
        /// </summary>
        private void Awake()
        {
            if (sr == null)
            {
                Debug.LogError("SpriteRenderer not found.");
            }

            if (damageNumberHelper == null)
            {
                Debug.LogError("DamageNumberHelper not found.");
            }

            InitAllSpriteRenderers();
            InitMaskSpriteRenderers();

            // Every new instance starts at (100, 100, 0) until other code moves it.
            transform.position = new Vector3(100, 100, 0);
        }

        private void OnEnable()
        {
            // While enabled, an OnUIOptionClose message refreshes the materials; OnDisable removes
            // the same listener, so a disabled object is not refreshed.
            MessageDispatcher.AddListener("OnUIOptionClose", InitAllMaterials, true);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("OnUIOptionClose", InitAllMaterials, true);
        }

        /// <summary>
        /// Appends rather than replaces, so it expects to run once; a missing or empty Model child
        /// logs an error and leaves the list unchanged.
        /// </summary>
        private void InitAllSpriteRenderers()
        {
            var model = transform.Find("Model");

            if (model == null)
            {
                Debug.LogError("No 'Model' found in " + gameObject.name + ".");
                return;
            }

            var components = model.GetComponentsInChildren<SpriteRenderer>(true);
            if (components.Length == 0)
            {
                Debug.LogError("No SpriteRenderer found in " + model.name + ".");
                return;
            }

            allSpriteRenderers.AddRange(components);
        }

        private void InitMaskSpriteRenderers()
        {
            // An inspector-assigned list wins; the scan below only runs when the list is empty.
            if (maskSpriteRenderers.Count != 0) return;
            
            var model = transform.Find("Model");

            if (model == null)
            {
                Debug.LogError("No 'Model' found in " + gameObject.name + ".");
                return;
            }

            var components = model.GetComponentsInChildren<SpriteRenderer>(true);
            if (components.Length == 0)
            {
                Debug.LogError("No SpriteRenderer found in " + model.name + ".");
                return;
            }

            maskSpriteRenderers.AddRange(components);
        }

        /// <summary>
        /// Runs every frame, even before Init, so emoji must be assigned in the inspector.
        /// </summary>
        private void Update()
        {
            emoji.transform.position = transform.position + (Vector3)emojiOffset;
            emoji.transform.rotation = Quaternion.identity;
            
            // Update custom name if any
            UpdateCustomName();
        }

        private void UpdateCustomName()
        {
            // Objects without a name label, or not yet initialised, skip the label entirely.
            if (idleObject == null || customName == null || customNameText == null)
            {
                return;
            }

            if (idleObject.HasCustomName())
            {
                if (!customName.activeSelf)
                {
                    customName.SetActive(true);
                }

                // Comparing first avoids rewriting the TextMeshPro text every frame when the name
                // has not changed.
                if (customNameText.text != idleObject.GetBioName())
                {
                    customNameText.text = idleObject.GetBioName();
                }
            }
            else if (customName.activeSelf)
            {
                customName.SetActive(false);
            }

            // Counter-rotates by the parent's y angle only. For example, a parent y of 180 gives a
            // local y of -180, so the label is not shown mirrored when the body turns.
            if (customName.activeSelf)
            {
                customName.transform.localRotation =
                    Quaternion.Euler(0, -transform.rotation.eulerAngles.y, 0);
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(transform.position + (Vector3)emojiOffset, 0.1f);
        }

        /// <summary>
        /// debugFrom is used only in the error message for a null idle; a null idle leaves earlier
        /// state untouched and starts nothing.
        /// </summary>
        public void Init(IdleObject idle, string debugFrom, bool showHighlight = false)
        {
            if (idle == null)
            {
                Debug.LogError("IdleObject is null. " + debugFrom + " " + name);
                return;
            }

            idleObject = idle;

            if (autoSprite)
            {
                sr.sprite = idle.icon;
            }

            // showHighlight spawns RM's levelUpEffect as a child at the sprite's bounds centre. It
            // plays levelUpSfx1 for the 成虫 growth stage and levelUpSfx2 for any other stage.
            if (showHighlight)
            {
                var effect = Instantiate(RM.instance.levelUpEffect, transform);
                effect.transform.position = sr.bounds.center;
                effect.transform.localRotation = Quaternion.identity;

                if (idle.growthStage == GrowthStage.成虫)
                {
                    SoundManager.Instance.Play(RM.instance.levelUpSfx1, transform);
                }
                else
                {
                    SoundManager.Instance.Play(RM.instance.levelUpSfx2, transform);
                }
            }

            // Materials are set before the coroutine starts, so the body already has the right
            // look while the spline mover is still retrying.
            InitAllMaterials();
            StartCoroutine(DelayedInit(idle));
        }

        /// <summary>
        /// Message-handler form; the message content is ignored, and a message that arrives before
        /// Init is logged instead of refreshing.
        /// </summary>
        private void InitAllMaterials(IMessage message)
        {
            if (idleObject == null)
            {
                Debug.LogError("IdleObject is null. Cannot initialize materials.");
                return;
            }

            InitAllMaterials();
        }

        /// <summary>
        /// The two flags pick exactly one of four materials, which is applied to every non-null
        /// renderer in allSpriteRenderers. For example, mutated and not fearful gets
        /// mutationDefaultMaterial. The method also refreshes the cached isFear that SetSelected
        /// relies on, so idleObject must be set first.
        /// </summary>
        private void InitAllMaterials()
        {
            isFear = idleObject.IsFear();

            if (idleObject.isMutated && isFear)
            {
                foreach (var spriteRenderer in allSpriteRenderers.Where(spriteRenderer => spriteRenderer != null))
                {
                    spriteRenderer.material = RM.instance.fearMutationDefaultMaterial;
                }
            }

            if (!idleObject.isMutated && isFear)
            {
                foreach (var spriteRenderer in allSpriteRenderers.Where(spriteRenderer => spriteRenderer != null))
                {
                    spriteRenderer.material = RM.instance.fearDefaultMaterial;
                }
            }

            if (idleObject.isMutated && !isFear)
            {
                foreach (var spriteRenderer in allSpriteRenderers.Where(spriteRenderer => spriteRenderer != null))
                {
                    spriteRenderer.material = RM.instance.mutationDefaultMaterial;
                }
            }

            if (!idleObject.isMutated && !isFear)
            {
                foreach (var spriteRenderer in allSpriteRenderers.Where(spriteRenderer => spriteRenderer != null))
                {
                    spriteRenderer.material = RM.instance.defaultMaterial;
                }
            }
        }

        /// <summary>
        /// Waits 0.1 s, then calls SplineMoveInitializer.Init with the creature type until it
        /// returns true, waiting 0.1 s after each failure. elapsedTime counts only those waits, so
        /// it gives up after about one second of retries. The component must be on this object,
        /// because the GetComponent result is used unchecked.
        /// </summary>
        IEnumerator DelayedInit(IdleObject idle)
        {
            float delay = 0.1f;
            float maxWaitTime = 1f;
            float elapsedTime = 0f;

            // 第一次等待0.1秒
            yield return new WaitForSeconds(delay);

            while (elapsedTime < maxWaitTime)
            {
                bool success = GetComponent<SplineMoveInitializer>().Init(idle.creatureType);

                if (success)
                {
                    yield break;
                }
                else
                {
                    Debug.LogWarning("SplineMoveInitializer Init failed. Retry after 0.1 second.");
                    yield return new WaitForSeconds(delay);
                    elapsedTime += delay;
                }
            }
            Debug.LogError("SplineMoveInitializer Init failed after 1 second.");
        }

        /// <summary>
        /// Only colliders tagged Food matter; every other collider is ignored.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!other.CompareTag("Food"))
            {
                return;
            }

            // Guide feeding pays guideOutput money directly and consumes the food, so the normal
            // feed below does not run for it.
            if (canGenerateMoney && DataManager.instance.guideOutput > 0)
            {
                // In both paths, food goes back through AutoDisable.DisableNow when that component
                // is present and is destroyed otherwise.
                if (other.GetComponent<AutoDisable>() != null)
                {
                    other.GetComponent<AutoDisable>().DisableNow();
                }
                else
                {
                    Debug.LogError("AutoDisable not found.");
                    Destroy(other.gameObject);
                }

                DataManager.instance.guideFeedCount++;
                DataManager.instance.AddMoney(DataManager.instance.guideOutput);
                damageNumberHelper.GenerateMoneyNumber(DataManager.instance.guideOutput);
                SFXManager.Main.Play(RM.instance.eatSfx);
                return;
            }

            // TryFeed decides whether feeding happens; when it returns false, the food stays in
            // place and no number or sound appears.
            if (idleObject.TryFeed())
            {
                if (other.GetComponent<AutoDisable>() != null)
                {
                    other.GetComponent<AutoDisable>().DisableNow();
                }
                else
                {
                    Debug.LogError("AutoDisable not found.");
                    Destroy(other.gameObject);
                }

                // The popup shows DataManager's experience per feed, not a value returned by
                // TryFeed.
                damageNumberHelper.GenerateDamageNumber(DataManager.instance.GetExpPerFeed());
                SFXManager.Main.Play(RM.instance.eatSfx);
            }
        }

        public void OnPointerClick()
        {
        }

        /// <summary>
        /// Sell mode accepts any mouse button and stops before selection. Otherwise only a left
        /// click goes on to the idle helpers, the sound, the OnIdle2DSelected message and
        /// LevelManager's selection change.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (CursorManager.instance.isSellMode)
            {
                DataManager.instance.TrySellIdleObject(idleObject, false);
                return;
            }

            if (eventData.button != PointerEventData.InputButton.Left) return;

            // The ground and air idle helpers are both optional; whichever is present enters its
            // Click state.
            var idleHelper = GetComponent<SplineMoveIdleHelper>();
            if (idleHelper != null)
            {
                idleHelper.EnterState(SplineMoveIdleHelper.IdleState.Click);
            }

            var airIdleHelper = GetComponent<SplineMoveIdleAirHelper>();
            if (airIdleHelper != null)
            {
                airIdleHelper.EnterState(SplineMoveIdleAirHelper.IdleState.Click);
            }

            if (sfxTypeEnum != SfxType.无)
            {
                if (sfxTypeEnum is SfxType.特殊)
                {
                    SoundManager.Instance.Play(sfxEvent, transform);
                }
                else
                {
                    // The index is the enum's numeric value, so insectClickSfx needs an entry at
                    // every value used here.
                    var sfx = RM.instance.insectClickSfx[(int)sfxTypeEnum];
                    SFXManager.Main.Play(sfx);
                }
            }

            MessageDispatcher.SendMessageData("OnIdle2DSelected", idleObject);
            LevelManager.instance.ChangeSelectedObject(this);
        }

        /// <summary>
        /// Only sr gets the outline or default material, not the other renderers in
        /// allSpriteRenderers. The branches mirror InitAllMaterials but use the cached isFear.
        /// Deselecting restores the default material and leaves emoji active.
        /// </summary>
        public void SetSelected(bool isSelected)
        {
            if (idleObject == null)
            {
                Debug.LogError("IdleObject is null. Cannot set selected state.");
                return;
            }

            if (idleObject.isMutated)
            {
                if (isFear)
                {
                    sr.material = isSelected ? RM.instance.fearMutationOutlineMaterial : RM.instance.fearMutationDefaultMaterial;
                }
                else
                {
                    sr.material = isSelected ? RM.instance.mutationOutlineMaterial : RM.instance.mutationDefaultMaterial;
                }
            }
            else if (isFear)
            {
                sr.material = isSelected ? RM.instance.fearOutlineMaterial : RM.instance.fearDefaultMaterial;
            }
            else
            {
                sr.material = isSelected ? RM.instance.outlineMaterial : RM.instance.defaultMaterial;
            }

            if (isSelected && !emoji.activeSelf)
            {
                emoji.SetActive(true);
            }
        }
    }
}
