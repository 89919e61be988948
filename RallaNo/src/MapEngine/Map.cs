using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RallaNo.Graphics;
using RallaNo.Physics;
using RallaNo.Physics.Collisions;
using RallaNo.Physics.Dynamics;
using RallaNo.Physics.Enums;

namespace RallaNo.MapEngine
{
    /// <summary>
    /// A level: its static boxes, flip platforms, spawn and script positions, placed models and materials.
    /// Load reads the binary .EVDATIX file (little-endian, strings length-prefixed as BinaryWriter writes them):
    ///   string "EVDATIX", int32 version (1), byte R, G, B, A (background colour)
    ///   int32 layers, each: string name, float depth
    ///   int32 boxes, each a box: float left, top, right, bottom, int32 category, int32 collides-with
    ///   int32 spawns, each: float x, y, int32 layer
    ///   int32 script positions, each: string name, float x, y, int32 layer
    ///   int32 joint controllers, each: string name, float min angle, max angle (degrees), bool at minimum,
    ///     int32 boxes of the minimum end, each a box, int32 boxes of the maximum end, each a box
    ///   the models, as ModelManager.LoadModels reads them
    ///   int32 model instances, each: string name, string model, float x, y, z, float rotation x, y, z (degrees)
    ///   string materials file (MaterialManager's format), relative to the level's folder
    /// </summary>
    public class Map
    {
        public Color BackgroundColor = Color.Black;

        List<MapLayer> Layers = new List<MapLayer>();
        List<SpawnPosition> Spawns = new List<SpawnPosition>();
        List<ScriptPosition> ScriptPositions = new List<ScriptPosition>();
        List<AngleJointController> JointControllers = new List<AngleJointController>();
        static Random Random = new Random();

        /// <summary>
        /// Reads the level and puts its boxes into the engine's physics and its model instances into ModelManager.
        /// </summary>
        public void Load(string path)
        {
            PhysicsSimulator simulator = Engine.Get().PhysicsSimulator;
            BinaryReader reader = new BinaryReader(System.IO.File.Open(path, FileMode.Open));
            reader.ReadString();
            reader.ReadInt32();
            BackgroundColor = new Color(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());

            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                MapLayer layer = new MapLayer();
                layer.name = reader.ReadString();
                layer.depth = reader.ReadSingle();
                Layers.Add(layer);
            }

            Body ground = CreateStaticBody(simulator);
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                ReadBox(reader, simulator, ground);

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                SpawnPosition spawn = new SpawnPosition();
                spawn.x = reader.ReadSingle();
                spawn.y = reader.ReadSingle();
                spawn.Layer = Layers[reader.ReadInt32()];
                Spawns.Add(spawn);
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ScriptPosition position = new ScriptPosition();
                position.name = reader.ReadString();
                position.x = reader.ReadSingle();
                position.y = reader.ReadSingle();
                position.Layer = Layers[reader.ReadInt32()];
                ScriptPositions.Add(position);
            }

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string name = reader.ReadString();
                float minAngle = reader.ReadSingle(), maxAngle = reader.ReadSingle();
                bool bAtMinimum = reader.ReadBoolean();
                Body body = CreateStaticBody(simulator);
                List<Geom> minGeoms = ReadBoxes(reader, simulator, body);
                List<Geom> maxGeoms = ReadBoxes(reader, simulator, body);
                JointControllers.Add(new AngleJointController(name, simulator, body, MathHelper.ToRadians(minAngle),
                    MathHelper.ToRadians(maxAngle), minGeoms, maxGeoms, bAtMinimum));
            }

            ModelManager.LoadModels(reader);

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string name = reader.ReadString(), model = reader.ReadString();
                Vector3 position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                Vector3 rotation = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                ModelManager.CreateAnimModelInstance(name, model, position, rotation);
            }

            string materials = Path.Combine(Path.GetDirectoryName(path), reader.ReadString());
            reader.Close();
            MaterialManager.Load(materials);
        }

        static Body CreateStaticBody(PhysicsSimulator simulator)
        {
            Body body = BodyFactory.Instance.CreatePolygonBody(simulator, null, 0);
            body.IsStatic = true;
            return body;
        }

        static List<Geom> ReadBoxes(BinaryReader reader, PhysicsSimulator simulator, Body body)
        {
            List<Geom> geoms = new List<Geom>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                geoms.Add(ReadBox(reader, simulator, body));
            return geoms;
        }

        static Geom ReadBox(BinaryReader reader, PhysicsSimulator simulator, Body body)
        {
            float left = reader.ReadSingle(), top = reader.ReadSingle();
            float right = reader.ReadSingle(), bottom = reader.ReadSingle();
            Vertices v = new Vertices();
            v.Add(new Vector2(left, top));
            v.Add(new Vector2(right, top));
            v.Add(new Vector2(right, bottom));
            v.Add(new Vector2(left, bottom));
            Geom geom = GeomFactory.Instance.CreatePolygonGeom(simulator, body, v, 8f);
            geom.CollisionCategories = (CollisionCategories)reader.ReadInt32();
            geom.CollidesWith = (CollisionCategories)reader.ReadInt32();
            return geom;
        }

        public SpawnPosition GetRandomSpawn()
        {
            return Spawns[Random.Next(Spawns.Count)];
        }

        public List<ScriptPosition> GetAllScriptPositionsContainingString(string text)
        {
            return ScriptPositions.FindAll(p => p.name.Contains(text));
        }

        /// <summary>
        /// The script position with exactly this name, or null.
        /// </summary>
        public ScriptPosition GetScriptPosition(string name)
        {
            return ScriptPositions.Find(p => p.name == name);
        }

        public List<AngleJointController> GetJointControllersContainingName(string text)
        {
            return JointControllers.FindAll(j => j.name.Contains(text));
        }
    }
}
