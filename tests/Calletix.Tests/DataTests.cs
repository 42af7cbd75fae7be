/*
 * Tests two helpers in a scene: TransformPathUtility's search for the longest run of consecutive
 * sibling transforms, and MessageDebugHelper's logging of one message.
 */
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using UnityEngine;
using Xunit;

namespace Calletix.Tests
{
    public class DataTests : SceneTest
    {
        /// <summary>
        /// Builds a parent with count children and returns them in sibling order, so c[i] has
        /// sibling index i.
        /// </summary>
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
            // Among indices 7, 2, 8, 3 and 4, the runs are 2-3-4 and 7-8. The longer one wins, and
            // it comes back in index order whatever the input order.
            Assert.Equal(new[] { c[2], c[3], c[4] }, TransformPathUtility.GetLongestLinearPath(new List<Transform> { c[7], c[2], c[8], c[3], c[4] }));
            // Index 0 stands alone, so the run 5-6-7 wins.
            Assert.Equal(new[] { c[5], c[6], c[7] }, TransformPathUtility.GetLongestLinearPath(new List<Transform> { c[0], c[5], c[6], c[7] }));
            Assert.Equal(new[] { c[4] }, TransformPathUtility.GetLongestLinearPath(new List<Transform> { c[4] }));
            // A null list gives an empty result and logs the one warning that the next assert
            // expects to be the only log line.
            Assert.Empty(TransformPathUtility.GetLongestLinearPath(null));
            Assert.Equal(new[] { "Warning: [TransformPathUtility] No points provided." }, Logs);
        }

        [Fact]
        public void MessageDebugHelperLogsMateBoxIdleChanges()
        {
            EngineLoop.LoadScene(() => Add<MessageDebugHelper>());
            MessageDispatcher.SendMessage("OnMateBoxIdleSelected");
            MessageDispatcher.SendMessageData("OnMateBoxIdleChanged", 1203);
            // Only the changed message is logged. The selected message and the data 1203 add
            // nothing to the log.
            Assert.Equal(new[] { "Log: MateBoxIdleChanged" }, Logs);
        }
    }
}
