// Stand-in for the Xclna XNA animation library (as changed by the project), written from the engine's callers: a model's clips and bone poses.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xclna.Xna.Animation
{
    public class ModelAnimator : DrawableGameComponent
    {
        // Clips come from the model's Tag["Clips"] (name -> length); the placeholder has one bone.
        public ModelAnimator(Game game, Model model) : base(game)
        {
            foreach (KeyValuePair<string, TimeSpan> clip in (Dictionary<string, TimeSpan>)((Dictionary<string, object>)model.Tag)["Clips"])
                Animations[clip.Key] = new AnimationInfo(clip.Key, clip.Value);
            game.Components.Add(this);
        }

        public Dictionary<string, AnimationInfo> Animations { get; } = new Dictionary<string, AnimationInfo>();
        public List<BonePose> BonePoses { get; } = new List<BonePose> { new BonePose() };
        public Matrix World { set { } }
        public bool bAnimating = true;
        public bool bStopAfterFirstFrame;
    }
}
