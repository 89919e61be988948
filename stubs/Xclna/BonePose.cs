// Stand-in for the Xclna XNA animation library (as changed by the project), written from the engine's callers: a bone's current and blend-target clips.
namespace Xclna.Xna.Animation
{
    public class BonePose
    {
        internal BonePose()
        {
        }

        public AnimationController CurrentController { get; set; }
        public AnimationController CurrentBlendController { get; set; }
        public float BlendFactor { set { } }
    }
}
