using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 关卡: the on-screen creatures of the active eco box and the selected one. Each creature
    /// directly under the active BoxData (the guide too) gets one IdleObject2D view, made from
    /// its colour's prefab; views of creatures that died, grew, were sold or moved away go.
    /// The views are matched to the box when boxes change and creatures are born, move or die,
    /// in this frame's LateUpdate and again in the next one, after the deferred Destroys.
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        public static LevelManager instance;

        [Tooltip("定期重新对齐的间隔(秒)")] [SerializeField] private float refreshInterval = 1f;

        public IdleObject2D selectedObject { get; private set; }

        // 每个生物的显示对象，及其所用的预制体和图片（换色后重建）
        private readonly Dictionary<IdleObject, IdleObject2D> _views = new Dictionary<IdleObject, IdleObject2D>();
        private readonly Dictionary<IdleObject, (GameObject prefab, Sprite icon)> _viewSources = new Dictionary<IdleObject, (GameObject, Sprite)>();

        private int _refreshFrames;
        private float _refreshTimer;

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
            MessageDispatcher.AddListener("OnDataInitDone", RequestRefresh, true);
            MessageDispatcher.AddListener("OnBoxChanged", RequestRefresh, true);
            MessageDispatcher.AddListener("OnIdleObjectMoved", RequestRefresh, true);
            MessageDispatcher.AddListener("OnIdleObjectDestroy", RequestRefresh, true);
            MessageDispatcher.AddListener("OnLoadDone", RequestRefresh, true);
            MessageDispatcher.AddListener("OnIdle2DSelected", OnIdle2DSelected, true);
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("OnDataInitDone", RequestRefresh, true);
            MessageDispatcher.RemoveListener("OnBoxChanged", RequestRefresh, true);
            MessageDispatcher.RemoveListener("OnIdleObjectMoved", RequestRefresh, true);
            MessageDispatcher.RemoveListener("OnIdleObjectDestroy", RequestRefresh, true);
            MessageDispatcher.RemoveListener("OnLoadDone", RequestRefresh, true);
            MessageDispatcher.RemoveListener("OnIdle2DSelected", OnIdle2DSelected, true);
        }

        private void RequestRefresh(IMessage message)
        {
            _refreshFrames = 2;
        }

        private void LateUpdate()
        {
            _refreshTimer += Time.deltaTime;
            if (_refreshFrames <= 0 && _refreshTimer < refreshInterval) return;

            if (_refreshFrames > 0) _refreshFrames--;
            _refreshTimer = 0f;
            RefreshIdleObject2Ds();
        }

        #region 显示

        /// <summary>
        /// One view per creature directly under the active box.
        /// </summary>
        private void RefreshIdleObject2Ds()
        {
            if (DataManager.instance == null || !DataManager.instance.IsInitialized) return;

            var box = DataManager.instance.GetActiveBox();
            var idles = new List<IdleObject>();
            if (box != null)
            {
                foreach (Transform child in box.transform)
                {
                    var idle = child.GetComponent<IdleObject>();
                    if (idle != null) idles.Add(idle);
                }
            }

            // Gone, moved out, view destroyed, or a new colour (the guide's colour change).
            IdleObject reselect = null;
            foreach (var idle in _views.Keys.ToList())
            {
                if (idle == null || !idles.Contains(idle) || _views[idle] == null ||
                    _viewSources[idle].prefab != idle.prefab || _viewSources[idle].icon != idle.icon)
                {
                    if (idle != null && _views[idle] != null && _views[idle] == selectedObject) reselect = idle;
                    RemoveView(idle);
                }
            }

            foreach (var idle in idles)
            {
                if (_views.ContainsKey(idle)) continue;
                var view = CreateView(idle, false);
                if (idle == reselect) ChangeSelectedObject(view);
            }
        }

        private IdleObject2D CreateView(IdleObject idle, bool showHighlight, Vector3? position = null)
        {
            var go = Instantiate(idle.prefab, transform);
            var view = go.GetComponent<IdleObject2D>();
            go.name = idle.prefab.name + "_" + idle.id;
            if (!go.activeSelf) go.SetActive(true);
            if (position.HasValue) go.transform.position = position.Value;
            view.Init(idle, "LevelManager", showHighlight);
            _views[idle] = view;
            _viewSources[idle] = (idle.prefab, idle.icon);
            return view;
        }

        private void RemoveView(IdleObject idle)
        {
            if (_views.TryGetValue(idle, out var view) && view != null)
            {
                if (view == selectedObject) selectedObject = null;
                Destroy(view.gameObject);
            }
            _views.Remove(idle);
            _viewSources.Remove(idle);
        }

        /// <summary>
        /// 升级: the grown creature's view takes the old one's place with the level-up effect; a
        /// selected creature stays selected and its info panel follows the grown one.
        /// </summary>
        public void OnUpgradeRefresh(IdleObject oldIdle, IdleObject newIdle)
        {
            if (oldIdle == null || !_views.TryGetValue(oldIdle, out var oldView))
            {
                // Not on screen (another box or the mate box).
                return;
            }

            bool wasSelected = oldView != null && oldView == selectedObject;
            Vector3? position = oldView != null ? oldView.transform.position : (Vector3?)null;
            RemoveView(oldIdle);

            if (newIdle == null) return;
            var box = DataManager.instance.GetActiveBox();
            if (box == null || newIdle.transform.parent != box.transform) return;

            if (_views.ContainsKey(newIdle)) RemoveView(newIdle);
            var newView = CreateView(newIdle, true, position);
            if (wasSelected)
            {
                ChangeSelectedObject(newView);
                MessageDispatcher.SendMessageData("OnIdle2DSelected", newIdle);
            }
        }

        #endregion

        #region 选中

        /// <summary>
        /// Called by the clicked view after it sent "OnIdle2DSelected".
        /// </summary>
        public void ChangeSelectedObject(IdleObject2D idleObject2D)
        {
            if (selectedObject != null && selectedObject != idleObject2D)
            {
                selectedObject.SetSelected(false);
            }

            selectedObject = idleObject2D;
            if (selectedObject != null)
            {
                selectedObject.SetSelected(true);
            }
        }

        /// <summary>
        /// 点击背景: deselects and closes the info panel.
        /// </summary>
        public void OnBgClicked()
        {
            Deselect();
            MessageDispatcher.SendMessageData("OnIdle2DSelected", null);
        }

        /// <summary>
        /// "OnIdle2DSelected" without a creature (sold, moved, background click) ends the selection.
        /// </summary>
        private void OnIdle2DSelected(IMessage message)
        {
            if (message.Data == null) Deselect();
        }

        private void Deselect()
        {
            if (selectedObject != null && selectedObject.idleObject != null)
            {
                selectedObject.SetSelected(false);
            }
            selectedObject = null;
        }

        #endregion
    }
}
