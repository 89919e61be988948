// Stand-in for the Xclna XNA animation library (as changed by the project), written from the engine's callers: plays one clip on the game clock.
using System;
using Microsoft.Xna.Framework;

namespace Xclna.Xna.Animation
{
    public class AnimationController : GameComponent
    {
        public AnimationController(Game game, AnimationInfo animationSource) : base(game)
        {
            Duration = animationSource.Duration.Ticks;
            game.Components.Add(this);
        }

        public event EventHandler AnimationEnded;

        // Clip time in TimeSpan ticks.
        public long ElapsedTime { get; set; }
        public long Duration { get; }
        public bool IsLooping { get; set; } = true;
        public bool bStopOnFirstFrame;
        public bool bAnimating = true;

        // Raises AnimationEnded when the clip reaches its end; a looping clip then wraps, any other holds its last frame.
        public override void Update(GameTime gameTime)
        {
            if (bStopOnFirstFrame || !bAnimating || (!IsLooping && ElapsedTime >= Duration))
                return;
            long time = ElapsedTime + gameTime.ElapsedGameTime.Ticks;
            if (time < Duration)
            {
                ElapsedTime = time;
                return;
            }
            ElapsedTime = Duration;
            AnimationEnded?.Invoke(this, EventArgs.Empty);
            if (IsLooping && ElapsedTime == Duration)
                ElapsedTime = Duration > 0 ? (time - Duration) % Duration : 0;
        }
    }
}
