/*
 * Keeps static caches of loaded static and skinned models, plus a name-keyed table of
 * AnimatedModelInstance objects, and draws every table entry each frame. Skinned models are loaded
 * once per path string, with their palette effects swapped for clones of the skinFX effect.
 * CreateAnimModelInstance builds instances from the cached model, derives a bounding sphere from
 * the model's Tag, and records them under a name. Draw culls each instance against the camera
 * frustum, sets camera, light and world parameters on its effects, and then has the instance's
 * animator render. Purge and Clear empty the instance table; Clear also disposes the instances and
 * drops the model caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RallaNo.GameWorld;
using Microsoft.Xna.Framework.Content;
using System.IO;
using Xna = Microsoft.Xna.Framework;
using RallaNo.Camera;
using Xclna.Xna.Animation;

namespace RallaNo.MapEngine
{
    public class ModelManager
    {

        /// <summary>
        /// ModelList and ModelMap hold models read by LoadModels, keyed by the path exactly as
        /// read.
        /// </summary>
        public static List<Model> ModelList = new List<Model>();
        public static Dictionary<string, Model> ModelMap = new Dictionary<string, Model>();

        public static Dictionary<string, Model> SkinnedModelMap = new Dictionary<string, Model>();

        /// <summary>
        /// Only instances created by name are stored here; the entity-based overload returns its
        /// instance without recording it.
        /// </summary>
        public static Dictionary<string, AnimatedModelInstance> InstanceMap = new Dictionary<string, AnimatedModelInstance>();

        /// <summary>
        /// When false, Draw skips frustum culling and draws every instance.
        /// </summary>
        public static bool bCull = true;
        
        /// <summary>
        /// Detaches each animator from the game's components and empties the table. Unlike Clear,
        /// it does not dispose instances or clear the model caches.
        /// </summary>
        public static void Purge()
        {
            foreach (AnimatedModelInstance instance in InstanceMap.Values)
            {
                Engine.Get().Game.Components.Remove(instance.Animator);
            }
            InstanceMap.Clear();
            
        }
        /// <summary>
        /// Matches on a substring of the instance name, so "Door" also matches "BackDoor2". Update
        /// only does work for instances that are mid-blend.
        /// </summary>
        public static void UpdateAllContainingName(GameTime time, string name)
        {
            foreach (AnimatedModelInstance instance in InstanceMap.Values)
            {
                if (instance.name.Contains(name))
                {

                    instance.Update(time);
                }
            }
        }

        /// <summary>
        /// Returns the cached model for an identical path string. Otherwise it loads the model and
        /// caches it before swapping effects, so the swap runs once per path.
        /// </summary>
        public static Model LoadAnimatedModel(string path)
        {
            if (SkinnedModelMap.ContainsKey(path) == true)
                return SkinnedModelMap[path];
            Model SkinnedModel;

            // Any path containing .xnb loses its last four characters, so "Models/Hero.xnb" is
            // requested as "Models/Hero".
            if (path.Contains(".XNB") || path.Contains(".xnb"))
                SkinnedModel = AssetManager.Get().GetModel(path.Substring(0, path.Length - 4));
            else
                SkinnedModel = AssetManager.Get().GetModel(path);
            
            SkinnedModelMap[path] = SkinnedModel;
            Effect skinfx = Engine.Get().Game.Content.Load<Effect>("skinFX");
            Effect polyfx = Engine.Get().Game.Content.Load<Effect>("PolyShader");
            
            foreach (ModelMesh mesh in SkinnedModel.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // Each palette-skinned part gets its own clone of skinFX carrying the original
                    // texture, and the replaced effect is disposed. Other effects are left as they
                    // are.
                    if (meshPart.Effect is BasicPaletteEffect)
                    {
                        BasicPaletteEffect palette = (BasicPaletteEffect)meshPart.Effect;
                        Effect clone = skinfx.Clone(Engine.Get().GraphicsDevice);
                        clone.Parameters["BasicTexture"].SetValue(palette.Texture);
                        meshPart.Effect = clone;
                        palette.Dispose();
                    }
                }
            }
            
            return SkinnedModel;
        }

        /// <summary>
        /// Full reset: disposes every instance, which also removes its animator from the game
        /// components, and empties all four caches.
        /// </summary>
        public static void Clear()
        {
            ModelList.Clear();
            ModelMap.Clear();
            foreach (AnimatedModelInstance instance in InstanceMap.Values)
                instance.Dispose();
            InstanceMap.Clear();
            SkinnedModelMap.Clear();
        }
        /// <summary>
        /// Reads an Int32 count, then four strings per record, of which only the third, a file
        /// path, is used. The path minus its last four characters names the asset. A path already
        /// in ModelMap is skipped, so duplicates load once, and a count of zero reads nothing more.
        /// </summary>
        public static void LoadModels(BinaryReader reader)
        {
            int count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                reader.ReadString();
                reader.ReadString();
                string path = reader.ReadString();
                reader.ReadString();

                if (ModelMap.ContainsKey(path) == false)
                {


                    Model model = AssetManager.Get().GetModel(path.Substring(0, path.Length - 4));

                    ModelList.Add(model);
                    ModelMap[path] = model;
                }
            }
        }

        /// <summary>
        /// The caller owns the returned instance; it is not put in InstanceMap, so Draw, Purge and
        /// Clear don't reach it.
        /// </summary>
        public static AnimatedModelInstance CreateAnimModelInstance(GameEntity entity, string filename, Vector3 pos, Vector3 rotation )
        {
            if (SkinnedModelMap.ContainsKey(filename) == false)
                LoadAnimatedModel(filename);
            return new AnimatedModelInstance(entity, SkinnedModelMap[filename], pos, rotation);
        }
        public static AnimatedModelInstance CreateAnimModelInstance(string name, string filename, Vector3 pos, Vector3 rotation, bool bStopOnFirstFrame)
        {
            Model m = null;
            if (SkinnedModelMap.ContainsKey(filename) == false)
                m = LoadAnimatedModel(filename);
            else
                m = SkinnedModelMap[filename];
            // The model's Tag must be a string-to-object dictionary with a BoundingBox entry, or
            // the cast or the lookup throws.
            Dictionary<string, object> d = (Dictionary<string, object>)m.Tag;
            BoundingBox bb = (BoundingBox)d["BoundingBox"];
            // The sphere's centre is the box midpoint and its radius is twice the box diagonal:
            // Min (0,0,0) and Max (2,2,1) give centre (1,1,0.5), diagonal 3 and radius 6.
            BoundingSphere sphere = new BoundingSphere((bb.Min + bb.Max) / 2, ((bb.Max - bb.Min).Length() * 2));
            AnimatedModelInstance instance = new AnimatedModelInstance(name, SkinnedModelMap[filename], pos, rotation, sphere, bStopOnFirstFrame);
            // A later instance with the same name replaces the earlier one in the table without
            // disposing it.
            InstanceMap[name] = instance;
            return instance;
        }
        public static AnimatedModelInstance CreateAnimModelInstance(string name, string filename, Vector3 pos, Vector3 rotation)
        {
            Model m = null;
            if (SkinnedModelMap.ContainsKey(filename) == false)
                m = LoadAnimatedModel(filename);
            else
                m = SkinnedModelMap[filename];
            Dictionary<string, object> d = (Dictionary<string, object>)m.Tag;
            BoundingBox bb = (BoundingBox)d["BoundingBox"];
            BoundingSphere sphere = new BoundingSphere((bb.Min + bb.Max) / 2, ((bb.Max - bb.Min).Length() * 2));
            AnimatedModelInstance instance = new AnimatedModelInstance(name, SkinnedModelMap[filename], pos, rotation, sphere, false);
            // Instances whose file name contains one of these words skip the BasicEffect lighting
            // setup in Draw.
            if (filename.Contains("Doom") || filename.Contains("Arch") ||
                filename.Contains("Kitchen") || filename.Contains("Armchair") || filename.Contains("Lamp") || filename.Contains("Door"))
                instance.bLight = false;
            InstanceMap[name] = instance;
            return instance;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that is not in the table.
        /// </summary>
        public static AnimatedModelInstance GetModelInstance(string name)
        {
            return InstanceMap[name];
        }

        public static void Draw(GameTime time)
        {
            foreach (AnimatedModelInstance instance in InstanceMap.Values)
            {
                // Both light directions are normalized on each pass: (0.5,-0.7,-1) has length
                // about 1.32 and becomes about (0.38,-0.53,-0.76).
                Vector3 direction = new Vector3(0.5f, -0.7f, -1f);
                direction.Normalize();

                Vector3 direction2 = new Vector3(-0.5f, 0.4f, -0.4f);
                direction2.Normalize();
                // The instance is skipped when culling is on and either no frustum exists yet or
                // the world sphere lies wholly outside the frustum; partly visible instances are
                // still drawn.
                if (bCull == true && (SmartCamera.Cam.ViewFustrum == null || SmartCamera.Cam.ViewFustrum.Contains(instance.worldbounds) == ContainmentType.Disjoint))
                    continue;

                foreach (var mesh in instance.Model.Meshes)
                {
                    foreach (Effect eff in mesh.Effects)
                    {
                        Matrix World = Matrix.Identity;
                        if (eff is BasicEffect)
                        {
                            BasicEffect basic = eff as BasicEffect;
                            if (basic != null && instance.bLight)
                            {
                                basic.LightingEnabled = true;
                                
                                basic.FogEnabled = false;
                                basic.DiffuseColor = Vector3.One;
                                basic.DirectionalLight0.Direction = direction;
                                basic.DirectionalLight1.Direction = direction2;
                                basic.DirectionalLight0.DiffuseColor = Vector3.One;
                                //Set the color of the diffuse light to 1.
                                basic.DirectionalLight1.DiffuseColor = Vector3.One;
                            }
                        }
                        eff.Parameters["View"].SetValue(SmartCamera.Cam.View);
                        eff.Parameters["Projection"].SetValue(SmartCamera.Cam.Projection);
                        // Rotations are in degrees and are applied about X, then Y, then Z, before
                        // translating. Rotation (0,90,0) at Position (10,0,0) turns the model a
                        // quarter turn about Y and then moves it to x=10.
                        World = Matrix.CreateRotationX(MathHelper.ToRadians(instance.Rotation.X));
                        World *= (Matrix.CreateRotationY(MathHelper.ToRadians(instance.Rotation.Y)));
                        World *= (Matrix.CreateRotationZ(MathHelper.ToRadians(instance.Rotation.Z)));
                        World *= (Matrix.CreateTranslation(instance.Position));
                        // The same world matrix is handed to the animator once per effect, and the
                        // animator uses it in the Draw call below.
                        instance.Animator.World = World;
                            // These parameters are written on every effect of each mesh,
                            // BasicEffect and skinFX clones alike.
                            eff.Parameters["DirLight0Direction"].SetValue(direction);
                            eff.Parameters["DirLight1Direction"].SetValue(direction2);
                            eff.Parameters["AmbientLightColor"].SetValue(instance.AmbientLightColor);
                            eff.Parameters["SpecularPower"].SetValue(3f);
                            eff.Parameters["SpecularColor"].SetValue(new Vector3(0.3f));
                            eff.Parameters["DiffuseColor"].SetValue(1f);
                            eff.Parameters["DirLight0DiffuseColor"].SetValue(Vector3.One);
                            eff.Parameters["DirLight0SpecularColor"].SetValue(new Vector3(1f));
                            eff.Parameters["DirLight1DiffuseColor"].SetValue(Vector3.One);
                            eff.Parameters["DirLight1SpecularColor"].SetValue(new Vector3(1f));
                    }
                }
                // The animator draws once per instance, after all of that instance's effects have
                // been prepared.
                instance.Animator.Draw(time);
            }
        }
    }
}
