/*
 * Holds one placed skinned model with a ModelAnimator and one AnimationController per named
 * animation, and switches or cross-fades between those animations by pointing every bone pose at a
 * current controller and, during a blend, a second one. RunController jumps straight to an
 * animation. RunBlendController starts a fade that Update advances by elapsed milliseconds until
 * the target becomes the current animation. Anim and BlendAnim are the shared state that the
 * end-of-animation handlers read to decide when to tell the owning entity that an animation
 * finished. Instances built without an entity never raise those callbacks.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Xclna.Xna.Animation;

namespace RallaNo.MapEngine
{
    public class AnimatedModelInstance
    {
        /// <summary>
        /// Name-keyed constructor. World bounds are the local sphere moved by Position, so centre
        /// (1,1,0) at Position (5,0,2) gives (6,1,2). Each animation gets its own controller,
        /// disabled until selected and wired to both end handlers. If an animation name repeats,
        /// the map keeps only the last controller, while the list keeps all of them.
        /// </summary>
        public AnimatedModelInstance(string name, Model Model, Vector3 Pos, Vector3 Rot, BoundingSphere sphere, bool bStopOnFirstFrame)
        {
            this.name = name;
            entity = null;
            localbounds = sphere;

            this.Model = Model;

            Rotation = Rot;

            Position = Pos;
            worldbounds = localbounds;
            worldbounds.Center += Position;
            Animator = new ModelAnimator(Engine.Get().Game, Model);
            // The animator is kept hidden; ModelManager.Draw sets its World and calls its Draw
            // directly.
            Animator.Visible = false;

            foreach (AnimationInfo info in Animator.Animations.Values)
            {
                AnimationController animController = new AnimationController(Engine.Get().Game, info);
                animController.bStopOnFirstFrame = bStopOnFirstFrame;
                animController.AnimationEnded += OnAnimEnded;
                animController.AnimationEnded += OnLoopAnimEnded;
                animController.Enabled = false;
                AnimControllerMap[info.Name] = animController;
                Controllers.Add(animController);
            }
        }
        /// <summary>
        /// Entity-backed constructor. Bounds and stop-on-first-frame are not set here. The entity
        /// later drives Position in Update and receives the finished-animation callbacks.
        /// </summary>
        public AnimatedModelInstance(GameWorld.GameEntity entity, Model Model, Vector3 Pos, Vector3 Rot )
        {
            this.entity = entity;

            this.Model = Model;

            Rotation = Rot;

            Position = Pos;

            Animator = new ModelAnimator(Engine.Get().Game, Model);
            Animator.Visible = false;

            foreach (AnimationInfo info in Animator.Animations.Values)
            {
                AnimationController animController = new AnimationController(Engine.Get().Game, info);
                animController.AnimationEnded += OnAnimEnded;
                animController.AnimationEnded += OnLoopAnimEnded;
                animController.Enabled = false;
                AnimControllerMap[info.Name] = animController;
                Controllers.Add(animController);
            }
            
        }

        public bool bFlipNormalZ;
        public bool bLight = true;
        public string name;
        public Vector3 Position;
        public Vector3 Rotation;

        public GameWorld.GameEntity entity;
        public List<AnimationController> Controllers = new List<AnimationController>();

        public BoundingSphere localbounds;
        public BoundingSphere worldbounds;

        public Dictionary<string, AnimationController> AnimControllerMap = new Dictionary<string, AnimationController>();
        public Vector3 AmbientLightColor = new Vector3(0, 0, 0);
        /// <summary>
        /// Name of the animation every bone pose currently plays; it stays null until RunController
        /// or a finished blend sets it.
        /// </summary>
        public string Anim;
        /// <summary>
        /// Target of an in-progress blend. It is null when no blend runs, and then Update returns
        /// at once.
        /// </summary>
        public string BlendAnim;
        public int MainAnim;
        public ModelAnimator Animator;
        public Model Model;

        public float BlendAmount;
        /// <summary>
        /// Blend length in milliseconds, because Update adds ElapsedGameTime.Milliseconds to
        /// BlendCurrentTime.
        /// </summary>
        public float BlendTime;
        public float BlendCurrentTime;

        /// <summary>
        /// Matches either the current animation or the blend target, so an animation being faded
        /// into already counts as playing.
        /// </summary>
        public bool PlayingAnim(string anim)
        {
            if (anim == Anim || anim == BlendAnim)
                return true;
            return false;
        }

        /// <summary>
        /// Starts a cross-fade from Anim to NextAnim lasting Time milliseconds. Unknown names are
        /// ignored. Anim must already name a controller, or the pose lookup below throws.
        /// </summary>
        public void RunBlendController(string NextAnim, bool bLoop, float Time)
        {
            if (!AnimControllerMap.ContainsKey(NextAnim))
                return;

            // A blend that is still running is cut short and its target becomes the source, so
            // after fading A→B, a call with C fades B→C.
            if (BlendAnim != null)
                Anim = BlendAnim;

            // Changing the looping flag restarts that controller from zero, even when the call
            // then returns because NextAnim is already playing.
            if (AnimControllerMap[NextAnim].IsLooping != bLoop)
            {
                AnimControllerMap[NextAnim].IsLooping = bLoop;
                AnimControllerMap[NextAnim].ElapsedTime = 0;
            }

            if (NextAnim == Anim || NextAnim == BlendAnim)
                return;

            BlendTime = Time;
            BlendCurrentTime = 0;

            // Each pose plays Anim and mixes in NextAnim by BlendFactor, which Update raises from
            // 0 towards 1.
            foreach (BonePose pose in Animator.BonePoses)
            {
                pose.CurrentBlendController = AnimControllerMap[NextAnim];
                pose.CurrentController = AnimControllerMap[Anim];
            }
            BlendAmount = 0;

            AnimControllerMap[NextAnim].Enabled = true;
            BlendAnim = NextAnim;
            AnimControllerMap[BlendAnim].ElapsedTime = 0;
        }
        public void Dispose()
        {
            Engine.Get().Game.Components.Remove(this.Animator);
            this.Animator.Dispose();
        }

        /// <summary>
        /// Switches instantly. Any pending blend is dropped before the name check, so even an
        /// unknown name cancels a blend.
        /// </summary>
        public void RunController(string NextAnim, bool bLoop)
        {
            BlendAnim = null;


            if (!AnimControllerMap.ContainsKey(NextAnim))
                return;

            if (AnimControllerMap[NextAnim].IsLooping != bLoop)
            {
                AnimControllerMap[NextAnim].IsLooping = bLoop;
                AnimControllerMap[NextAnim].ElapsedTime = 0;
            }
           

            foreach (BonePose pose in Animator.BonePoses)
            {
                pose.CurrentController = AnimControllerMap[NextAnim];
                pose.CurrentBlendController = null;
            }
            // Poses are reset above even when the animation is the same, but elapsed time is only
            // restarted for a different one, so re-selecting a running animation doesn't rewind
            // it.
            if (NextAnim == Anim)
                return;
            
            AnimControllerMap[NextAnim].Enabled = true;
            Anim = NextAnim;
            AnimControllerMap[Anim].ElapsedTime = 0;

        }

        /// <summary>
        /// Both handlers are attached to every controller, so they run when any animation ends.
        /// They act only once the current animation has reached its Duration and any blend time has
        /// run out; during a blend, the target must also have reached its end.
        /// </summary>
        public void OnAnimEnded(object sender, EventArgs e)
        {
            if (entity == null)
                return;

            if (AnimControllerMap[Anim].ElapsedTime < AnimControllerMap[Anim].Duration
                || (BlendAnim != null && BlendCurrentTime < BlendTime))
                return;

            if (BlendAnim != null)
            {
                if (AnimControllerMap[BlendAnim].ElapsedTime < AnimControllerMap[BlendAnim].Duration)
                    return;
                // A looping animation keeps running and is not reported here. A non-looping one is
                // disabled and its name is passed to the entity.
                if (!AnimControllerMap[BlendAnim].IsLooping)
                {
                    AnimControllerMap[BlendAnim].Enabled = false;
                    entity.OnFinishedAnim(BlendAnim);
                }
            }
            else
            {
                if (!AnimControllerMap[Anim].IsLooping)
                {
                    AnimControllerMap[Anim].Enabled = false;
                    entity.OnFinishedAnim(Anim);
                }
            }
        }

        /// <summary>
        /// Uses the same completion test as OnAnimEnded but reports to OnFinishedLoopAnim whether
        /// or not the animation loops, so the entity is told each time the test passes.
        /// </summary>
        public void OnLoopAnimEnded(object sender, EventArgs e)
        {
            if (entity == null)
                return;

            if (AnimControllerMap[Anim].ElapsedTime < AnimControllerMap[Anim].Duration
                || (BlendAnim != null && BlendCurrentTime < BlendTime))
                return;

            if (BlendAnim != null)
            {
                if (AnimControllerMap[BlendAnim].ElapsedTime < AnimControllerMap[BlendAnim].Duration)
                    return;
                entity.OnFinishedLoopAnim(BlendAnim);
            }
            else
                entity.OnFinishedLoopAnim(Anim);
        }

        /// <summary>
        /// Lets every controller and the animator run past the first frame, undoing the
        /// bStopOnFirstFrame value that the name-based constructor may have set.
        /// </summary>
        public void Start()
        {
            foreach (AnimationController anim in AnimControllerMap.Values)
            {
                anim.bAnimating = true;
                anim.bStopOnFirstFrame = false;
            }
            Animator.bAnimating = true;
            Animator.bStopAfterFirstFrame = false;
        }
        /// <summary>
        /// Advances a blend. With no blend in progress it returns before touching Position or
        /// worldbounds, so those follow the entity only while blending.
        /// </summary>
        public void Update(GameTime time)
        {
            if (BlendAnim == null)
                return;

            
            if (entity != null)
            {
                // Only X and Y follow the entity; Z keeps its placed value.
                Position.X = entity.Position.X;
                Position.Y = entity.Position.Y;
            }
            this.worldbounds = this.localbounds;
            this.worldbounds.Center += Position;
            // Example: with BlendTime 300 and 16 ms frames, BlendCurrentTime is 160 after ten
            // frames, a factor of about 0.53. The total is clamped at 300 so that the equality
            // checks below can end the blend.
            BlendCurrentTime += time.ElapsedGameTime.Milliseconds;

            if (BlendCurrentTime >= BlendTime)
                BlendCurrentTime = BlendTime;

            
            float blend;

            foreach (BonePose pose in Animator.BonePoses)
            {
                blend = 0f;
                // Poses without a blend controller keep factor 0.
                if( pose.CurrentBlendController != null)
                blend = BlendCurrentTime / BlendTime;

                // At the end, each pose adopts the target controller outright and drops the blend.
                // With BlendTime 0 the first Update lands here, and the 0/0 factor computed above
                // is never stored.
                if (BlendCurrentTime == BlendTime)
                {
                    pose.CurrentController = pose.CurrentBlendController;
                    pose.CurrentBlendController = null;
                    pose.BlendFactor = 0f;
                }
                else
                   pose.BlendFactor = blend;
            }

            // The target becomes the current animation and the blend ends, so later Updates return
            // early.
            if (BlendCurrentTime == BlendTime)
            {
                Anim = BlendAnim;
                BlendAnim = null;
            }
        }
    }
}
