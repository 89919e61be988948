/*
 * Builds one animated switch model for each map script position whose name contains SwitchStairs
 * and stores it in the static SwitchMap under that position's name. AnimateSwitch then plays a
 * left or right animation on every model whose position name contains the given text.
 * CreateSwitches must therefore run first, because AnimateSwitch indexes SwitchMap directly and
 * throws for a matching position with no model.
 */
using System;
using System.Collections.Generic;
using RallaNo;
using RallaNo.GameWorld;
using RallaNo.MapEngine;
using RallaNo.Physics.Dynamics;
using Microsoft.Xna.Framework;
namespace Carrion
{
    public class FlipPlatformManager
    {
        public static Dictionary<string, AnimatedModelInstance> SwitchMap = new Dictionary<string, AnimatedModelInstance>();


        public static void AnimateSwitch(string name, FlipState flip)
        {
            string animName = "L2R";
            // R2L is played only for Left; every other FlipState gets L2R.
            if (flip == FlipState.Left)
            {
                animName = "R2L";
            }

            // Matching is by substring, so one call can animate several switches.
            List<ScriptPosition> sps = GameWorld.Get().Map.GetAllScriptPositionsContainingString(name);
            foreach (ScriptPosition sp in sps)
            {
                SwitchMap[sp.name].RunController(animName, false);
                

            }
        }

        public static void CreateSwitches()
        {
            List<ScriptPosition> sps = GameWorld.Get().Map.GetAllScriptPositionsContainingString("SwitchStairs");
            foreach (ScriptPosition sp in sps)
            {
                AnimatedModelInstance animmodel = ModelManager.CreateAnimModelInstance(sp.name + "model", "models/Lift_Switch", new Vector3(sp.x, sp.y+40, 0), new Vector3(90, 270, 90));
                SwitchMap[sp.name] = animmodel;
            }

            foreach (ScriptPosition sp in sps)
            {
                // Every switch starts on Left, and then the SwitchStairs2 ones are flipped to
                // Right, so the order of these loops decides the final state.
                AnimateSwitch(sp.name, FlipState.Left);

            }

            foreach (ScriptPosition sp in sps)
            {
                if (sp.name.Contains("SwitchStairs2"))
                {
                    AnimateSwitch(sp.name, FlipState.Right);
                }
            }

            AngleJointController startController = GameWorld.Get().Map.GetJointControllersContainingName("Stairs2")[0];

        }
    }
}
