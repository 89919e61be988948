// Stand-in for the Xclna XNA animation library, written from the engine's callers: one clip of a model.
using System;

namespace Xclna.Xna.Animation
{
    public class AnimationInfo
    {
        internal AnimationInfo(string name, TimeSpan duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public TimeSpan Duration { get; }
    }
}
