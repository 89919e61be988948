/*
 * Builds lift systems and their pull switches from named script positions on the current map, then
 * drives them each frame. CreateSystem groups positions whose names start with "Lift" by the
 * single character after that prefix. It collects each group's numbered waypoints and has every
 * system spawn its lifts. It then creates the lift switches and the flip platform switches. Both
 * maps are static and shared, so GetSystem, IsAnimating and AnimateSwitch depend on CreateSystem
 * having run for the loaded map, after which Update ticks every system.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using RallaNo;
using RallaNo.MapEngine;
using RallaNo.Graphics;
using RallaNo.GameWorld;

namespace Carrion
{
    ///<summary>
    ///Manages the LiftSystems. 
    ///</summary>
    public class LiftManager
    {
        /// <summary>
        /// Added to each waypoint's y as CreateSystem reads it, so every lift position is shifted
        /// 17.5 units from its script marker.
        /// </summary>
        const float YOffset = 17.5f;

        /// <summary>
        /// Keyed by the one-character system letter, e.g. "C" for markers named "LiftC…"; rebuilt
        /// from scratch by CreateSystem.
        /// </summary>
        public static Dictionary<string, LiftSystem> SystemMap = new Dictionary<string, LiftSystem>();
        /// <summary>
        /// Keyed by the full switch script-position name, each entry holding that switch's animated
        /// model.
        /// </summary>
        public static Dictionary<string, AnimatedModelInstance> SwitchMap = new Dictionary<string, AnimatedModelInstance>();

        ///<summary>
        ///Updates all lifts in the map.
        ///</summary>
        public static void Update(GameTime time)
        {
            foreach (LiftSystem system in SystemMap.Values)
            {
                system.Update(time);
            }
        }

        ///<summary>
        ///Returns the LiftSystem based on its name.
        ///</summary>
        public static LiftSystem GetSystem(string name)
        {
            if (name.Contains("Lift"))
            {
                // The system key is the name's last character, so "SwitchLiftC" maps to system
                // "C"; names without "Lift", or whose letter has no system, give null.
                string nameSubstring = name.Substring(name.Length - 1);
                if (SystemMap.ContainsKey(nameSubstring)) return SystemMap[nameSubstring];
            }

            return null;
        }

        ///<summary>
        ///Returns true if switch is animating.
        ///</summary>
        public static bool IsAnimating(string name)
        {
            // The dictionary indexer throws KeyNotFoundException for a name that CreateSwitches
            // never spawned.
            if (SwitchMap[name].PlayingAnim(name)) return true;

            return false;
        }

        ///<summary>
        ///Animates a switch that has been pulled.
        ///</summary>
        public static void AnimateSwitch(string name, LiftSystemState now, LiftSystemState then)
        {
            // The clip name joins the previous and new state letters with "2", using L for Up, R
            // for Down and M for Off: then Down, now Off gives "R2M".
            string action = "TEST";

            if (then == LiftSystemState.Up) action = "L";
            if (then == LiftSystemState.Down) action = "R";
            if (then == LiftSystemState.Off) action = "M";
            if (now == LiftSystemState.Up) action += "2L";
            if (now == LiftSystemState.Down) action += "2R";
            if (now == LiftSystemState.Off) action += "2M";

            // Every switch whose name contains this name minus its final character plays the same
            // clip.
            List<ScriptPosition> switches = GameWorld.Get().Map.GetAllScriptPositionsContainingString(name.Substring(0, name.Length - 1));
            foreach (ScriptPosition pos in switches)
            {
                SwitchMap[pos.name].RunController(action, false);
            }
        }

        ///<summary>
        ///Spawns in all the switches.
        ///</summary>
        public static void CreateSwitches()
        {
            List<ScriptPosition> switches = GameWorld.Get().Map.GetAllScriptPositionsContainingString("SwitchLift");

            // Each model is placed 40 units above its marker in y, with a fixed rotation.
            foreach (ScriptPosition pos in switches)
                SwitchMap[pos.name] = ModelManager.CreateAnimModelInstance(pos.name + "model", "models/Lift_SwitchA", new Vector3(pos.x, pos.y + 40, 0), new Vector3(90, 270, 90));

            foreach (ScriptPosition pos in switches)
            {
                // C switches start on the Off-to-Up clip and the others on Down-to-Off, matching
                // the initial system states. Setting ElapsedTime to Duration jumps straight to the
                // clip's final pose without playing it.
                if (pos.name.Contains("SwitchLiftC"))
                {
                    AnimateSwitch(pos.name, LiftSystemState.Up, LiftSystemState.Off);
                    SwitchMap[pos.name].AnimControllerMap["M2L"].ElapsedTime = SwitchMap[pos.name].AnimControllerMap["M2L"].Duration;
                }
                else
                {
                    AnimateSwitch(pos.name, LiftSystemState.Off, LiftSystemState.Down);
                    SwitchMap[pos.name].AnimControllerMap["R2M"].ElapsedTime = SwitchMap[pos.name].AnimControllerMap["R2M"].Duration;
                }
            }           
        }

        ///<summary>
        ///Creates the LiftSystems from the map scripts.
        ///</summary>
        public static void CreateSystem()
        {
            // Also returns switch and waypoint markers that contain "Lift"; the StartsWith check
            // below drops the switches.
            List<ScriptPosition> lifts = GameWorld.Get().Map.GetAllScriptPositionsContainingString("Lift");

            // Cleared first so that systems from a previously loaded map are not kept.
            SystemMap.Clear();

            foreach (ScriptPosition lift in lifts)
            {
                if (!lift.name.StartsWith("Lift")) continue;
                // The fifth character is the system key: "LiftCPoint1" gives "C".
                string system = lift.name.Substring(4, 1);
                if (!SystemMap.ContainsKey(system))
                {
                    SystemMap[system] = new LiftSystem(system);
                }

                // Every matching marker overwrites layer, so the system keeps the layer of the
                // last one processed.
                SystemMap[system].layer = lift.Layer;

                // System C starts Up with Off as its previous state; the others keep the defaults
                // of Off after Down.
                if (system == "C")
                {
                    SystemMap[system].LiftSystemState = LiftSystemState.Up;
                    SystemMap[system].NextLiftSystemState = LiftSystemState.Up;
                    SystemMap[system].LastLiftSystemState = LiftSystemState.Off;
                }
            
            
        }

            foreach (LiftSystem system in SystemMap.Values)
            {
                int nIndex = 1;
                List<ScriptPosition> waypoints = GameWorld.Get().Map.GetAllScriptPositionsContainingString("Lift" + system.system + "Point" + Convert.ToString(nIndex));
                // Waypoints are numbered from 1 with no gaps, and the first index with no match
                // ends the list. Only the first match for each index is used.
                while (waypoints.Count > 0)
                {
                    system.Waypoints.Add(new Vector2(waypoints[0].x, waypoints[0].y + YOffset));
                    nIndex++;
                    waypoints = GameWorld.Get().Map.GetAllScriptPositionsContainingString("Lift" + system.system + "Point" + Convert.ToString(nIndex));
                }

                // Requires Waypoints to be filled, because it spawns one lift per waypoint.
                system.SetupLifts();

            }
            // Switches are created only after every system exists.
            LiftManager.CreateSwitches();
            FlipPlatformManager.CreateSwitches();
        }
    }
}
