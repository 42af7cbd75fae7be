using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

namespace Calletix.Tests
{
    public class DataTests : SceneTest
    {
        [Fact]
        public void SideEffectConfigSurvivesSaveAndLoad()
        {
            var config = new SideEffectConfig { sideEffectType = SideEffectType.Parasitism, targetID = 1203, minTargetCount = 2, effectValue = 0.25f, isActivated = true };
            ES3.Save("effect", config);
            var loaded = ES3.Load<SideEffectConfig>("effect");
            Assert.Equal((SideEffectType.Parasitism, 1203, 2, 0.25f, true),
                (loaded.sideEffectType, loaded.targetID, loaded.minTargetCount, loaded.effectValue, loaded.isActivated));
        }

        [Fact]
        public void SortingGroupSettingsLoadIntoAnotherGroup()
        {
            SortingGroup saved = null, loaded = null;
            EngineLoop.LoadScene(() => { saved = Add<SortingGroup>(); loaded = Add<SortingGroup>(); });
            saved.sortingLayerName = "Front"; saved.sortingOrder = 4; saved.sortAtRoot = true; saved.enabled = false;
            ES3.Save("group", saved, "Landscape.es3");
            ES3.LoadInto("group", "Landscape.es3", loaded);
            Assert.Equal(("Front", 4, true, false), (loaded.sortingLayerName, loaded.sortingOrder, loaded.sortAtRoot, loaded.enabled));
        }

        static List<Transform> Children(int count)
        {
            var parent = new GameObject("path").transform;
            for (int i = 0; i < count; i++) new GameObject("p" + i).transform.SetParent(parent);
            return parent.Cast<Transform>().ToList();
        }

        [Fact]
        public void LongestPathIsTheLongestRunOfNeighbouringSiblingsOrNoneWithoutPoints()
        {
            var c = Children(9);
            Assert.Equal(new[] { c[2], c[3], c[4] }, TransformPathUtility.GetLongestLinearPath(new List<Transform> { c[7], c[2], c[8], c[3], c[4] }));
            Assert.Equal(new[] { c[5], c[6], c[7] }, TransformPathUtility.GetLongestLinearPath(new List<Transform> { c[0], c[5], c[6], c[7] }));
            Assert.Equal(new[] { c[4] }, TransformPathUtility.GetLongestLinearPath(new List<Transform> { c[4] }));
            Assert.Empty(TransformPathUtility.GetLongestLinearPath(null));
            Assert.Equal(new[] { "Warning: [TransformPathUtility] No points provided." }, Logs);
        }

        [Fact]
        public void MessageDebugHelperLogsMateBoxIdleChanges()
        {
            EngineLoop.LoadScene(() => Add<MessageDebugHelper>());
            MessageDispatcher.SendMessage("OnMateBoxIdleSelected");
            MessageDispatcher.SendMessageData("OnMateBoxIdleChanged", 1203);
            Assert.Equal(new[] { "Log: MateBoxIdleChanged" }, Logs);
        }
    }
}
