/*
 * Tests play in the test level and the physics it rests on, in two parts. The play tests start a
 * game at narration level 0 through GameDriver, press keys into its window and check positions in
 * world units. In those units y grows downward, so a smaller y is higher. The physics tests build
 * a bare PhysicsSimulator with Box and step it with Run, with no game at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Carrion.Entities;
using Microsoft.Xna.Framework;
using RallaNo.GameWorld;
using RallaNo.MapEngine;
using RallaNo.Physics;
using RallaNo.Physics.Collisions;
using RallaNo.Physics.Dynamics;
using RallaNo.Physics.Enums;
using Xclna.Xna.Animation;
using Xunit;

namespace Carrion.Tests
{
    /// <summary>
    /// Play in the test level at narration level 0, driven by keys, and the physics rules that play rests on.
    /// </summary>
    public class PlayTests
    {
        const float Ground = 6000 - 45; // the player's centre when he stands on the ground floor

        static PlayerEntity Player { get { return CharacterManager.Player; } }

        static GameDriver Play()
        {
            var g = new GameDriver();
            g.StartPlaying(0);
            return g;
        }

        /// <summary>Sets a zombie walking, as after its first rising, at x on the ground floor.</summary>
        static void Walking(Zombie z, float x, Facing facing)
        {
            z.State = (int)ZombieState.Walk;
            z.ReanimationCount = 1;
            z.AnimateTime = 350000;
            z.Facing = facing;
            z.Position = new Vector2(x, 5950);
        }

        [Fact]
        public void PlayerStandsOnTheFloorAndRunsWithTheArrows()
        {
            using var g = Play();
            Assert.True(Player.Collision.HitBottom && Player.Collision.SinceHitBottom == 0);
            g.Step(60);
            Assert.Equal(Ground, Player.Position.Y, 1);
            // Each arrow is held for 30 frames, then released for 20 so the player stops. By then
            // he must have moved over 100 units, face that way and still stand on the floor. The
            // last argument of Assert.Equal is the number of decimal places compared.
            foreach (string key in new[] { "Right", "Left" })
            {
                float x = Player.Position.X;
                g.KeyDown(key);
                g.Step(30);
                g.KeyUp(key);
                g.Step(20);
                Assert.True(key == "Right" ? Player.Position.X > x + 100 : Player.Position.X < x - 100);
                Assert.Equal(key == "Right" ? Facing.Right : Facing.Left, Player.Facing);
                Assert.Equal(Ground, Player.Position.Y, 1);
            }
        }

        [Fact]
        public void SpaceJumpsAndThePlayerLandsAgain()
        {
            using var g = Play();
            float top = Ground;
            // Besides testing for a landing, landed records the highest point reached, that is the
            // smallest y, each time StepUntil calls it.
            Func<bool> landed = () => { top = Math.Min(top, Player.Position.Y); return Player.Collision.HitBottom; };
            g.KeyDown("space");
            g.Step(20);
            g.KeyUp("space");
            Assert.NotEqual(GameEntityState.Idle, Player.State);
            Assert.False(landed());
            Assert.True(g.StepUntil(landed, 300));
            // The peak must be more than 50 above the floor, and he ends back at the ground
            // height.
            Assert.True(top < Ground - 50);
            Assert.Equal(Ground, Player.Position.Y, 1);
        }

        [Fact]
        public void CtrlKicksAWalkingZombieAwayUntilItLandsAndWalksOn()
        {
            using var g = Play();
            Zombie z = CharacterManager.ZombieList[0];
            Walking(z, Player.Position.X + 80, Facing.Right); // in kicking range, beyond the 60 where it passes through
            g.Step(2);
            float x = z.Position.X;
            // Key steps three frames after the tap; by then the kick has flipped the zombie and
            // lifted it above y 5940.
            g.Key("ctrl");
            Assert.Equal((int)ZombieState.KickUpFlip, z.State);
            Assert.True(z.Position.Y < 5940);
            // Within 120 frames it walks again, having been thrown more than 200 to the right of
            // where it stood.
            Assert.True(g.StepUntil(() => z.State == (int)ZombieState.Walk, 120));
            Assert.True(z.Position.X > x + 200);
        }

        [Fact]
        public void CtrlNextToALyingCorpseReanimatesItAndItWalks()
        {
            using var g = Play();
            Zombie z = CharacterManager.ZombieList[0];
            Assert.Equal((int)ZombieState.Dead, z.State);
            g.KeyDown("Right");
            // Walks right until within 100 of the corpse, then waits 20 frames for him to stop
            // before kicking.
            Assert.True(g.StepUntil(() => Player.Position.X > z.Position.X - 100, 120));
            g.KeyUp("Right");
            g.Step(20);
            g.Key("ctrl");
            Assert.Equal((int)ZombieState.Reanimating, z.State);
            Assert.Equal(1, CharacterManager.ZombiesReanimated);
            // Once reanimated it walks on its own, covering over 30 units in the next 60 frames.
            Assert.True(g.StepUntil(() => z.State == (int)ZombieState.Walk, 300));
            float x = z.Position.X;
            g.Step(60);
            Assert.True(Math.Abs(z.Position.X - x) > 30);
        }

        [Fact]
        public void AltAtALiftSwitchSendsTheLiftUpAStoreyWithThePlayerOnIt()
        {
            using var g = Play();
            LiftSystem lifts = LiftManager.SystemMap["A"];
            // Every ModelAnimator among the game's components must belong to a model instance in
            // ModelManager or to a world entity. The ?. adds a null for an entity with no model
            // instance, and null matches no component.
            var animators = new HashSet<object>(ModelManager.InstanceMap.Values.Select(m => m.Animator));
            GameWorld.Get().EntityList.ForEach(e => animators.Add(e.ModelInstance?.Animator));
            Assert.All(g.Game.Components.OfType<ModelAnimator>(), a => Assert.Contains(a, animators));
            Player.Position = new Vector2(640, 5950);
            g.Step(10);
            Assert.Equal(LiftSystemState.Off, lifts.LiftSystemState);
            g.Key("alt");
            Assert.Equal(LiftSystemState.Up, lifts.LiftSystemState);
            Assert.Equal("M2L", LiftManager.SwitchMap["SwitchLiftA1"].Anim);
            g.KeyDown("Right");
            // He walks right past x 770 onto the car. The test then waits for the first car to
            // report the Up state and for every car to reach state 0.
            Assert.True(g.StepUntil(() => Player.Position.X > 770, 60));
            g.KeyUp("Right");
            Assert.True(g.StepUntil(() => lifts.LiftList[0].State == (int)LiftSystemState.Up, 60));
            Assert.True(g.StepUntil(() => lifts.LiftList.TrueForAll(l => l.State == 0), 300));
            g.Step(60); // he flies on a little when the car stops, then lands on it, 1.5 below the floor
            Assert.InRange(Player.Position.Y, 5400 - 45, 5400 - 45 + 2);
            Assert.True(Player.Collision.HitBottom);
        }

        [Fact]
        public void AltAtTheStairsSwitchFlipsTheStairs()
        {
            using var g = Play();
            // The first joint controller whose name contains Stairs2 drives these stairs; they
            // start away from their minimum.
            AngleJointController stairs = GameWorld.Get().Map.GetJointControllersContainingName("Stairs2")[0];
            Assert.False(stairs.AtMinimum);
            Player.Position = new Vector2(1000, 5350); // on the storey above the ground
            g.Step(10);
            g.Key("alt");
            Assert.True(stairs.AtMinimum);
            Assert.Equal("R2L", FlipPlatformManager.SwitchMap["SwitchStairs2"].Anim);
        }

        // The physics rules: contacts reach the entities through the world; the rest on a simulator of their own.

        /// <summary>Logs each side the world reports touching, as "?" when its geom's Hit flag is not set.</summary>
        class Probe : GameEntity
        {
            public string Sides = "";
            public Probe(float x, float vx) { Position = new Vector2(x, 5950); PhysicsBody.LinearVelocity = new Vector2(vx, 0); }
            public override void OnCollideLeft(Geom g, Vector2 normal, Vector2 at) { Sides += Collision.HitLeft ? "L" : "?"; }
            public override void OnCollideRight(Geom g, Vector2 normal, Vector2 at) { Sides += Collision.HitRight ? "R" : "?"; }
            public override void OnCollideBottom(Geom g, Vector2 normal, Vector2 at) { Sides += Collision.HitBottom ? "B" : "?"; }
        }

        [Fact]
        public void SideContactsStopAnEntityAtTheHouseWallsAndReachItThroughTheWorld()
        {
            using var g = Play();
            Probe left = new Probe(540, -300), right = new Probe(4060, 300);
            GameWorld.Get().AddEntity(left);
            GameWorld.Get().AddEntity(right);
            g.Step(60);
            // After 60 frames the left probe has touched with its left side and its bottom, and
            // the right probe with its right side. Neither touched on the other side or with its
            // Hit flag unset, and the assertion message shows the logged sides.
            Assert.True(left.Sides.Contains("L") && left.Sides.Contains("B") && !left.Sides.Contains("R") && !left.Sides.Contains("?"), left.Sides);
            Assert.True(right.Sides.Contains("R") && !right.Sides.Contains("L") && !right.Sides.Contains("?"), right.Sides);
            // Each probe ends at rest 16 units inside x 520 or x 4080.
            Assert.Equal(520 + 16, left.Position.X, 1);
            Assert.Equal(4080 - 16, right.Position.X, 1);
        }

        static Geom Box(PhysicsSimulator sim, float x, float y, float w, float h, bool bStatic)
        {
            // A w by h rectangle centred on the body's origin, so setting Position sets its
            // centre.
            Vertices v = new Vertices { new Vector2(-w / 2, -h / 2), new Vector2(w / 2, -h / 2), new Vector2(w / 2, h / 2), new Vector2(-w / 2, h / 2) };
            Body body = BodyFactory.Instance.CreatePolygonBody(sim, v, bStatic ? 0 : 100);
            if (bStatic)
                typeof(Body).GetProperty("IsStatic").SetValue(body, true); // as Map.Load makes the level's bodies
            body.Position = new Vector2(x, y);
            return GeomFactory.Instance.CreatePolygonGeom(sim, body, v, 8f);
        }

        static bool Run(PhysicsSimulator sim, int frames, Func<bool> until = null)
        {
            // The condition is checked before each 1/60 s step and again at the end; with no
            // condition the result is true.
            for (int i = 0; i < frames && (until == null || !until()); i++)
                sim.Update(1f / 60f);
            return until == null || until();
        }

        [Fact]
        public void ABodyLandsOnAFloorUnlessEitherCategoryMaskLeavesTheOtherOut()
        {
            var sim = new PhysicsSimulator();
            // The floor spans y 100 to 120, is in Cat6 and refuses Player; each 90-tall box starts
            // centred at y 0.
            Geom floor = Box(sim, 0, 110, 400, 20, true);
            floor.SetToCollisionCategory(CollisionCategories.Cat6);
            floor.DisallowCollisionWithCategory(CollisionCategories.Player);
            Geom lander = Box(sim, 100, 0, 40, 90, false), passer = Box(sim, -100, 0, 40, 90, false), refused = Box(sim, 0, 0, 40, 90, false);
            // A contact needs each side to accept the other's category. passer refuses the floor's
            // Cat6, and refused is in Player, which the floor refuses, so both fall past y 200
            // while lander lands.
            passer.DisallowCollisionWithCategory(CollisionCategories.Cat6);
            refused.SetToCollisionCategory(CollisionCategories.Player);
            Run(sim, 5);
            Assert.False(lander.HitBottom);
            // Before any landing SinceHitBottom is already over 60, and at contact it drops to 0.
            Assert.True(lander.SinceHitBottom > 60);
            Run(sim, 60);
            Assert.True(lander.HitBottom);
            Assert.Equal(0f, lander.SinceHitBottom);
            // The lander rests on the floor's top at 100, so its 90-tall box is centred at 100 -
            // 45 = 55.
            Assert.Equal(100 - 45, lander.Body.Position.Y, 2);
            Assert.True(passer.Body.Position.Y > 200 && refused.Body.Position.Y > 200);
        }

        [Fact]
        public void RaycastFindsTheNearestGeomTheCasterCollidesWith()
        {
            var sim = new PhysicsSimulator();
            // The ray starts inside the caster, which is not returned. near's left face is at 100
            // - 10 = 90 and far's is at 190.
            Geom caster = Box(sim, 0, 0, 40, 90, false), near = Box(sim, 100, 0, 20, 20, true), far = Box(sim, 200, 0, 20, 20, true);
            Vector2 hit;
            Assert.Same(near, sim.Raycast(Vector2.Zero, new Vector2(300, 0), caster, out hit));
            Assert.Equal(90f, hit.X, 3);
            near.SetToCollisionCategory(CollisionCategories.Cat2);
            caster.DisallowCollisionWithCategory(CollisionCategories.Cat2);
            Assert.Same(far, sim.Raycast(Vector2.Zero, new Vector2(300, 0), caster, out hit));
            Assert.Equal(190f, hit.X, 3);
            // A ray straight up from x 300 meets nothing and gives null.
            Assert.Null(sim.Raycast(new Vector2(300, 0), new Vector2(300, -300), caster, out hit));
        }

        [Fact]
        public void SwitchingAnAngleJointMakesTheOtherEndsStepsSolid()
        {
            var sim = new PhysicsSimulator();
            // Two static steps, each with its top at y 90. The joint turns minStep's body between
            // -0.5 and 0.5, with minStep on the minimum side and maxStep on the maximum side.
            Geom minStep = Box(sim, -100, 100, 100, 20, true), maxStep = Box(sim, 100, 100, 100, 20, true);
            var joint = (AngleJointController)Activator.CreateInstance(typeof(AngleJointController), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { "Stairs", sim, minStep.Body, -0.5f, 0.5f, new List<Geom> { minStep }, new List<Geom> { maxStep }, false }, null);
            Assert.False(joint.AtMinimum);
            Geom walker = Box(sim, 100, 0, 40, 90, false);
            Run(sim, 60);
            Assert.True(walker.HitBottom);
            joint.Switch();
            Assert.True(joint.AtMinimum);
            Assert.Equal(-0.5f, minStep.Body.Rotation);
            // Switching to the minimum rotates minStep's body to -0.5 and leaves only minStep in
            // the simulator. The walker standing on maxStep loses its floor and no longer touches
            // the ground.
            Assert.True(sim.GeomList.Contains(minStep) && !sim.GeomList.Contains(maxStep));
            Run(sim, 30);
            Assert.False(walker.HitBottom);
        }
    }
}
