/*
 * Exercises small world behaviours in a Unity scene: falling food, random pickers, timers, lights,
 * raycasters, followers, insects, particles, stations, input, single-instance locking,
 * post-processing, button sounds and spline speed. Each test builds its objects inside an
 * EngineLoop.LoadScene lambda, fills private fields through Set, then advances time with Run
 * (frames) or RunSeconds and asserts on the resulting state. References assigned inside the lambda
 * are read straight after LoadScene returns, so the tests depend on the lambda having run by then.
 * Random-driven tests seed Random.InitState(7) so their thirty enable cycles repeat identically.
 */
using System.Collections.Generic;
using System.Linq;
using SWS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

namespace Calletix.Tests
{
    public class WorldHelperTests : SceneTest
    {
        /// <summary>
        /// Builds one food item at the given point and returns the Rigidbody2D read from the same
        /// object; no Rigidbody2D is added here, so the assertions on gravity and velocity depend
        /// on it already being present.
        /// </summary>
        static Rigidbody2D Food(Vector3 at)
        {
            var food = Add<StopOnGroundHelper>(name: "food");
            food.transform.position = at;
            // As a trigger, this collider makes no physical contact, so any stop on the floor
            // comes from the helper, not from the physics solver.
            food.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            return food.GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// The layer name doubles as the object name; the collider sits on that named layer so
        /// layer-based checks can tell floors apart.
        /// </summary>
        static void Floor(string layer) =>
            Add<BoxCollider2D>(name: layer).gameObject.layer = LayerMask.NameToLayer(layer);

        [Fact]
        public void FoodFallsSlowlyAndStopsOnTheGround()
        {
            Rigidbody2D food = null;
            EngineLoop.LoadScene(() => { food = Food(new Vector3(0, 2, 0)); Floor("Ground"); });
            // Read before any frame runs, so the 0.1 gravity scale is already in place once the
            // scene has loaded.
            Assert.Equal(0.1f, food.gravityScale);
            // At gravity scale 0.1 the pull is about 0.98 units/s², so three seconds of free fall
            // would cover roughly 4.4 units, well past the 1 unit drop to the floor.
            EngineLoop.RunSeconds(3f);
            var y = food.transform.position.y;
            Assert.InRange(y, 0.9f, 1.1f); // resting on the box top (0.5) by its radius
            // Landing clears both gravity scale and velocity; the further second below checks that
            // the height then stays exactly unchanged.
            Assert.Equal((0f, Vector2.zero), (food.gravityScale, food.velocity));
            EngineLoop.RunSeconds(1f);
            Assert.Equal(y, food.transform.position.y);
        }

        [Fact]
        public void FoodFallsThroughOtherLayersAndFallsAgainWhenReused()
        {
            Rigidbody2D food = null;
            EngineLoop.LoadScene(() => { food = Food(new Vector3(0, 2, 0)); Floor("Water"); });
            EngineLoop.RunSeconds(3f);
            // A Water floor does not stop the food, so after the same three seconds it has dropped
            // past y = 0 from its start at y = 2.
            Assert.True(food.transform.position.y < 0f);

            // Gravity is zeroed by hand and the object re-enabled, to show that enabling restores
            // the 0.1 scale rather than keeping the last value.
            food.gravityScale = 0f;
            food.gameObject.SetActive(false);
            food.gameObject.SetActive(true);
            Assert.Equal(0.1f, food.gravityScale);
        }

        [Fact]
        public void RandomActiveShowsOneItemAtATimeAndEachInTurn()
        {
            RandomActiveHelper helper = null; var items = new List<GameObject>();
            EngineLoop.LoadScene(() =>
            {
                helper = Add<RandomActiveHelper>();
                for (int i = 0; i < 3; i++) { items.Add(new GameObject("item" + i)); items[i].transform.SetParent(helper.transform); }
                Set(helper, "objects", items);
            });
            // A fixed seed makes the thirty picks the same on every run, so the check that all
            // three items appear cannot flake.
            Random.InitState(7);
            var shown = new HashSet<GameObject>();
            for (int n = 0; n < 30; n++)
            {
                helper.gameObject.SetActive(false);
                helper.gameObject.SetActive(true);
                // After each re-enable exactly one child is active; the one found is recorded so
                // the final count proves every item was chosen at least once.
                Assert.Single(items, i => i.activeSelf);
                shown.Add(items.First(i => i.activeSelf));
            }
            Assert.Equal(3, shown.Count);
        }

        [Fact]
        public void RandomSpritePicksAnyOfItsSpritesOnEachEnable()
        {
            SpriteRenderer sr = null;
            // Three separate sprites, compared only by reference, so the set below counts distinct
            // picks.
            var sprites = Enumerable.Range(0, 3).Select(_ => Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero)).ToList();
            EngineLoop.LoadScene(() => { var helper = Add<RandomSpriteHelper>(); sr = helper.GetComponent<SpriteRenderer>(); Set(helper, "sprites", sprites); });
            Random.InitState(7);
            var shown = new HashSet<Sprite>();
            for (int n = 0; n < 30; n++)
            {
                sr.gameObject.SetActive(false);
                sr.gameObject.SetActive(true);
                Assert.Contains(sr.sprite, sprites);
                shown.Add(sr.sprite);
            }
            Assert.Equal(3, shown.Count);
        }

        [Fact]
        public void AutoDisableHidesItsObjectAfterItsTimeCountedFromTheLastEnable()
        {
            AutoDisableHelper helper = null;
            // The timer is one second. It runs 0.6 s, is re-enabled, then runs 0.6 s more: 1.2 s
            // in total, yet the object is still shown because counting restarted on the re-enable.
            // At 1.1 s after the re-enable it has been hidden.
            EngineLoop.LoadScene(() => (helper = Add<AutoDisableHelper>()).disableAfterTime = 1f);
            EngineLoop.RunSeconds(0.6f);
            helper.gameObject.SetActive(false);
            helper.gameObject.SetActive(true);
            EngineLoop.RunSeconds(0.6f);
            Assert.True(helper.gameObject.activeSelf);
            EngineLoop.RunSeconds(0.5f);
            Assert.False(helper.gameObject.activeSelf);
        }

        [Fact]
        public void LayerLightMatchesTheSortingLayerAndNoneForOthers()
        {
            // The three lights are assigned to the helper's back, middle and front fields, in that
            // order, so the bool arrays below read back, middle, front.
            SortingGroup group = null; var lights = new GameObject[3];
            EngineLoop.LoadScene(() =>
            {
                var helper = Add<LightLayerHelper>();
                Set(helper, "targetSortingGroup", group = helper.gameObject.AddComponent<SortingGroup>());
                var names = new[] { "backLayerLight", "middleLayerLight", "frontLayerLight" };
                for (int i = 0; i < 3; i++) Set(helper, names[i], lights[i] = new GameObject(names[i]));
            });
            // Snapshot of which lights are active, taken after each frame.
            bool[] On() => lights.Select(l => l.activeSelf).ToArray();
            // Each sorting layer change is followed by one frame before checking, so the helper
            // updates the lights in its frame update. A name matching none of the three lights,
            // such as Insect, leaves every light off.
            group.sortingLayerName = "Middle";
            EngineLoop.Run(1);
            Assert.Equal(new[] { false, true, false }, On());
            group.sortingLayerName = "Front";
            EngineLoop.Run(1);
            Assert.Equal(new[] { false, false, true }, On());
            group.sortingLayerName = "Insect";
            EngineLoop.Run(1);
            Assert.Equal(new[] { false, false, false }, On());
        }

        [Fact]
        public void SkinModeSwitchesPointerHitsToTheSkinRaycaster()
        {
            SkinLayerHelper helper = null; Physics2DRaycaster normal = null, skin = null;
            EngineLoop.LoadScene(() =>
            {
                helper = Add<SkinLayerHelper>();
                Set(helper, "physics2DRaycasterNormal", normal = Add<Physics2DRaycaster>(name: "normal"));
                Set(helper, "physics2DRaycasterSkin", skin = Add<Physics2DRaycaster>(name: "skin"));
            });
            // After loading, only the normal raycaster is on; SetLayer(true) swaps both flags at
            // once, with no frame run in between.
            Assert.True(normal.enabled && !skin.enabled);
            helper.SetLayer(true);
            Assert.True(!normal.enabled && skin.enabled);
        }

        [Fact]
        public void PositionHelperFollowsItsTargetAtItsOffset()
        {
            PositionHelper helper = null; Transform target = null;
            EngineLoop.LoadScene(() =>
            {
                helper = Add<PositionHelper>();
                Set(helper, "target", target = Add<Transform>(name: "target"));
                Set(helper, "offset", new Vector3(0, 1, 0));
            });
            // After one frame the follower sits at the target plus its offset: (3, 4, 0) + (0, 1,
            // 0) = (3, 5, 0).
            target.position = new Vector3(3, 4, 0);
            EngineLoop.Run(1);
            Assert.Equal(new Vector3(3, 5, 0), helper.transform.position);
        }

        [Fact]
        public void InsectWalksToItsTargetStopsWhereItIsToldAndTellsTheAnimator()
        {
            InsectAnimation insect = null;
            // The Animator is added after the insect component, on the same object, and read back
            // for its parameters.
            EngineLoop.LoadScene(() => (insect = Add<InsectAnimation>()).gameObject.AddComponent<Animator>());
            var animator = insect.GetComponent<Animator>();
            // At speed 2, half a second carries the insect about 1 unit toward x = 3, and the
            // animator reports moving with MoveSpeed 2.
            insect.MoveTo(new Vector3(3, 0, 0), 2f);
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(insect.transform.position.x, 0.9f, 1.1f);
            Assert.True(animator.GetBool("IsMoving") && !animator.GetBool("IsIdle"));
            Assert.Equal(2f, animator.GetFloat("MoveSpeed"));
            // StopMovement holds the insect at about x = 1 through the next half second and
            // switches the animator to idle.
            insect.StopMovement();
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(insect.transform.position.x, 0.9f, 1.1f);
            Assert.True(!animator.GetBool("IsMoving") && animator.GetBool("IsIdle"));
            // The remaining 2 units at speed 2 take one second, so after 1.5 s it has arrived at x
            // = 3 without passing it, and the animator is idle again.
            insect.MoveTo(new Vector3(3, 0, 0), 2f);
            EngineLoop.RunSeconds(1.5f);
            Assert.InRange(insect.transform.position.x, 2.9f, 3f);
            Assert.True(!animator.GetBool("IsMoving") && animator.GetBool("IsIdle"));
        }

        [Fact]
        public void InsectSoundPlaysAndRestsInTurnOnlyWhileEnabled()
        {
            InsectSound sound = null; GameObject source = null;
            EngineLoop.LoadScene(() =>
            {
                sound = Add<InsectSound>();
                // With both ranges collapsed to single values, the cycle checked below is one
                // second of sound followed by two seconds of rest.
                Set(sound, "soundObject", source = new GameObject("sound"));
                Set(sound, "unitPlayTime", 1f);
                Set(sound, "playTimeRange", new Vector2(1, 1));
                Set(sound, "stopTimeRange", new Vector2(2, 2));
            });
            // Until global sound is enabled the sound object stays off, even after a frame.
            EngineLoop.Run(1);
            Assert.False(source.activeSelf);
            sound.SetGlobalEnabled(true);
            // Trace: on at 0.5 s, off at 1.5 s after the one-second play, on again at 3.5 s after
            // the two-second rest; disabling globally turns it off within one frame.
            EngineLoop.RunSeconds(0.5f);
            Assert.True(source.activeSelf);
            EngineLoop.RunSeconds(1f);
            Assert.False(source.activeSelf);
            EngineLoop.RunSeconds(2f);
            Assert.True(source.activeSelf);
            sound.SetGlobalEnabled(false);
            EngineLoop.Run(1);
            Assert.False(source.activeSelf);
        }

        [Fact]
        public void ParticlesTakeTheVelocityRangeOfTheSideTheyAreEmittedFrom()
        {
            ParticleDirectionHelper helper = null; Transform emit = null;
            EngineLoop.LoadScene(() =>
            {
                helper = Add<ParticleDirectionHelper>();
                // The 45 degree rotation is set only to show that the helper resets it to identity
                // after its first frame.
                helper.transform.rotation = Quaternion.Euler(0, 0, 45);
                Set(helper, "centerPoint", Add<Transform>(name: "center"));
                Set(helper, "emitPoint", emit = Add<Transform>(name: "emit"));
                Set(helper, "leftVectorMin", new Vector3(1, 0, 0)); Set(helper, "leftVectorMax", new Vector3(2, 0, 0));
                Set(helper, "rightVectorMin", new Vector3(-2, 0, 0)); Set(helper, "rightVectorMax", new Vector3(-1, 0, 0));
            });
            // The velocity module is read once here and reused, because a module value reflects
            // the particle system's current settings rather than a copy.
            var velocity = helper.GetComponent<ParticleSystem>().velocityOverLifetime;
            // With the center at the origin, an emit point at x = -1 is on the left and takes the
            // left range 1..2; at x = 1 it takes the right range -2..-1.
            emit.position = new Vector3(-1, 0, 0);
            EngineLoop.Run(1);
            Assert.Equal((1f, 2f), (velocity.x.constantMin, velocity.x.constantMax));
            Assert.Equal(Quaternion.identity, helper.transform.rotation);
            emit.position = new Vector3(1, 0, 0);
            EngineLoop.Run(1);
            Assert.Equal((-2f, -1f), (velocity.x.constantMin, velocity.x.constantMax));
        }

        [Fact]
        public void WeatherParticlesStopEmittingInTimeForTheLastToFade()
        {
            ParticleSystem fog = null, flash = null, snow = null;
            EngineLoop.LoadScene(() =>
            {
                fog = Add<FogParticleHelper>().GetComponent<ParticleSystem>();
                flash = Add<FogFlashParticleHelper>().GetComponent<ParticleSystem>();
                snow = Add<SnowParticleHelper>().GetComponent<ParticleSystem>();
            });
            // All three systems get the same simulation speed 2 and lifetime 3 before
            // InitParticle, so the differing expected durations of 17, 18 and 17 come from each
            // helper's own rule.
            foreach (var ps in new[] { fog, flash, snow }) { var main = ps.main; main.simulationSpeed = 2f; main.startLifetime = 3f; }
            fog.GetComponent<FogParticleHelper>().InitParticle(10f);
            flash.GetComponent<FogFlashParticleHelper>().InitParticle(10f);
            snow.GetComponent<SnowParticleHelper>().InitParticle(10f);
            Assert.Equal(new[] { 17f, 18f, 17f }, new[] { fog.main.duration, flash.main.duration, snow.main.duration });
        }

        [Fact]
        public void StationIsUnavailableOutsideItsAnglesInGroundOrWaterOrWithoutCenter()
        {
            StationPoint station = null; Transform center = null;
            EngineLoop.LoadScene(() =>
            {
                Set(station = Add<StationPoint>(), "centerPoint", center = Add<Transform>(name: "center"));
                station.transform.position = new Vector3(2f, 0.5f, 0); // 14 degrees: outside 60..120
            });
            // Also false at 14 degrees from the center, outside 60..120; moving to (0, 2, 0) puts
            // the station straight above the center at 90 degrees.
            Assert.False(station.IsAvailable());
            station.transform.position = new Vector3(0, 2, 0);
            foreach (var layer in new[] { "Ground", "Water" })
            {
                // A Ground or Water box over the station makes it unavailable. DestroyImmediate
                // removes each box at once, so the next check and the final true see no leftover
                // collider.
                var box = Add<BoxCollider2D>(name: layer);
                box.gameObject.layer = LayerMask.NameToLayer(layer);
                box.transform.position = new Vector3(0, 2, 0);
                Assert.False(station.IsAvailable());
                Object.DestroyImmediate(box.gameObject);
            }
            Assert.True(station.IsAvailable());
            // Without a center point the station is unavailable even at a good angle.
            Set(station, "centerPoint", null);
            Assert.False(station.IsAvailable());
        }

        [Fact]
        public void MouseClickConditionHoldsOnlyOnTheFrameTheRightButtonGoesDown()
        {
            TutorialConditionMouseClick condition = null;
            EngineLoop.LoadScene(() => condition = Add<TutorialConditionMouseClick>());
            var seen = new List<bool>();
            // Samples the condition once per frame after the update, giving exactly one entry per
            // frame run.
            System.Action sample = () => seen.Add(condition.CheckCondition());
            EngineLoop.AfterUpdate += sample;
            try
            {
                // Three frames in all: the left button alone gives false, the right button gives
                // true on the frame it goes down and false on the frame after. The finally block
                // unhooks the sampler so it does not keep running in later tests.
                Input.PressMouseButton(0);
                EngineLoop.Run(1);
                Input.PressMouseButton(1);
                EngineLoop.Run(2);
            }
            finally { EngineLoop.AfterUpdate -= sample; }
            Assert.Equal(new[] { false, true, false }, seen);
        }

        [Fact]
        public void DestroyOnAwakeRemovesItsObject()
        {
            GameObject go = null;
            EngineLoop.LoadScene(() => go = Add<DestroyOnAwakeHelper>().gameObject);
            // Compared with == so Unity's overloaded equality reports the destroyed object as
            // null; a plain reference check would still see the C# object.
            Assert.True(go == null);
        }

        [Fact]
        public void ASecondGameInstanceQuits()
        {
            // MutexLock keeps its mutex in a private static field, read here so the test can
            // release the first instance's lock afterwards.
            var field = typeof(MutexLock).GetField("mutex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            EngineLoop.LoadScene(() => Add<MutexLock>());
            var first = (System.Threading.Mutex)field.GetValue(null);
            try
            {
                Assert.False(EngineLoop.QuitRequested);
                // The second load finds the mutex held, so it requests quit and logs the message
                // asserted below. The finally block releases and disposes the first mutex so it is
                // not left held for later runs.
                EngineLoop.LoadScene(() => Add<MutexLock>());
                Assert.True(EngineLoop.QuitRequested);
                Assert.Contains("Log: Another instance of the game is already running. Quitting this instance.", Logs);
            }
            finally { first.ReleaseMutex(); first.Dispose(); }
        }

        [Fact]
        public void ChromaticAberrationIsOnWhileItsTriggerIsEnabledAndBloomToggles()
        {
            // The profile is built in code with both effects; chromatic aberration starts inactive
            // so the trigger's effect is visible, while bloom keeps the active state it was added
            // with.
            var profile = ScriptableObject.CreateInstance<VolumeProfile>();
            var ca = profile.Add<ChromaticAberration>(); var bloom = profile.Add<Bloom>();
            ca.active = false;
            GameObject trigger = null; PostProcessingHelper helper = null;
            EngineLoop.LoadScene(() =>
            {
                (helper = Add<PostProcessingHelper>()).GetComponent<Volume>().sharedProfile = profile;
                trigger = Add<PostProcessTrigger>().gameObject;
            });
            Assert.True(ca.active);
            // No frame runs before the check, so disabling the trigger switches chromatic
            // aberration off immediately.
            trigger.SetActive(false);
            Assert.False(ca.active);
            helper.ToggleBloom();
            Assert.False(bloom.active);
        }

        [Fact]
        public void PostProcessingWithoutTheEffectsWarns()
        {
            // The Volume gets no profile with these effects, so Logs must hold exactly these two
            // warnings, in this order.
            EngineLoop.LoadScene(() => { Add<PostProcessingHelper>(); Add<PostProcessTrigger>(); });
            Object.FindObjectOfType<PostProcessingHelper>().ToggleBloom();
            Assert.Equal(new[] { "Warning: Chromatic Aberration is not found in the volume profile", "Warning: Bloom is not found in the volume profile" }, Logs);
        }

        [Fact]
        public void SoundButtonPlaysItsSoundOnClick()
        {
            var sfx = ScriptableObject.CreateInstance<Sonity.SoundEvent>();
            Button button = null;
            EngineLoop.LoadScene(() =>
            {
                Add<SoundManager>(); // the game's, handing its sounds on to Sonity
                Set((button = Add<Button>()).gameObject.AddComponent<SonityButtonHelper>(), "sfxEvent", sfx);
            });
            // Single fails unless exactly one sound was played, and it must be the event set on
            // the button helper.
            Click(button);
            Assert.Equal(sfx, Sonity.SoundManager.History.Single().SoundEvent);
        }

        [Fact]
        public void SplineMoverSlowsDownOnTightTurns()
        {
            splineMove mover = null;
            EngineLoop.LoadScene(() =>
            {
                var path = Add<PathManager>(name: "path");
                // Two waypoints, at the origin and at (100, 0, 0), give one long straight segment,
                // so any speed change comes from the turning applied below.
                Add<Transform>(path.transform); Add<Transform>(path.transform).position = new Vector3(100, 0, 0);
                mover = Add<SplineMoveHelper>().GetComponent<splineMove>();
                Set(mover.GetComponent<SplineMoveHelper>(), "splineMove", mover);
                // With orientToPath off, the mover does not set its own rotation, so the rotations
                // applied below are what the helper reacts to.
                mover.pathContainer = path; mover.orientToPath = false;
            });
            // Two frames let the movement start before the turn rates are applied.
            mover.StartMove();
            EngineLoop.Run(2);
            var speeds = new List<float>();
            foreach (var degreesPerFrame in new[] { 10f, 2.5f, 0f })
            {
                mover.transform.rotation *= Quaternion.Euler(0, 0, degreesPerFrame); // 30 frames a second
                EngineLoop.Run(1);
                speeds.Add(mover.speed);
            }
            // Turning 10 degrees a frame (300 per second) cuts speed to 0.01, 2.5 degrees a frame
            // (75 per second) to 0.1, and going straight restores 1.
            Assert.Equal(new[] { 0.01f, 0.1f, 1f }, speeds);
        }
    }
}
