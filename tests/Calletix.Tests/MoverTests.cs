/*
 * Builds the test scene's movers with Scenes.BuildMovers and advances EngineLoop by whole seconds
 * to check their positions over time. A line mover covers 10 units at 5 units/s, once or looping,
 * and a spline mover follows its path and raises its end event.
 */
using Play;
using UnityEngine;
using Xunit;

namespace Calletix.Tests
{
    public class MoverTests : EngineTest
    {
        [Fact]
        public void LineMoverReachesTheEndAfterDistanceOverSpeedAndStops()
        {
            LineMoveInitializer line = null;
            // The builder runs inside LoadScene, and the mover it returns is captured for the
            // assertions.
            EngineLoop.LoadScene(() => line = Scenes.BuildMovers().line);
            var target = line.targetObject.transform;

            EngineLoop.RunSeconds(1f); // 10 units at 5 units/s: halfway
            Assert.InRange(target.position.x, 4.5f, 5.5f);
            EngineLoop.RunSeconds(1.5f);
            // After 2.5 s the 10-unit trip is done and x rests at 10, within three decimals.
            Assert.Equal(10f, target.position.x, 3);
            EngineLoop.RunSeconds(1f);
            // One more second shows that the mover stays at the end rather than going on.
            Assert.Equal(10f, target.position.x, 3);
        }

        [Fact]
        public void LineMoverWrapsRoundWithLoop()
        {
            LineMoveInitializer line = null;
            EngineLoop.LoadScene(() => { line = Scenes.BuildMovers().line; line.loop = true; });
            EngineLoop.RunSeconds(2.5f); // one trip and a quarter
            // 2.5 s at 5 units/s is 12.5 units; wrapping at 10 leaves 2.5, which is checked with a
            // margin of 1.
            Assert.InRange(line.targetObject.transform.position.x, 1.5f, 3.5f);
        }

        [Fact]
        public void SplineMoverRunsFromFirstToLastChildAndReportsTheEndOnce()
        {
            global::SplineMoveInitializer spline = null;
            EngineLoop.LoadScene(() => spline = Scenes.BuildMovers().spline);
            EngineLoop.Run(1); // Start adds the mover on the first child, its Update takes one step
            var mover = spline.GetComponent<SplineMover>();
            Assert.InRange(spline.transform.position.x, 0f, 0.2f);
            int ends = 0;
            // The handler counts end events from here on.
            mover.OnReachedEnd += () => ends++;
            EngineLoop.RunSeconds(3f); // 0.5 of the path per second
            Assert.Equal(new Vector3(10, 5, 0), spline.transform.position);
            // The extra second after arrival raises no second end event.
            Assert.Equal(1, ends);
        }
    }
}
