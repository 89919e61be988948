/*
 * Keeps a process-wide material registry, loaded from a packed file of named images and looked up
 * by 1-based ID or by name. Load appends to whatever is already registered and then asks the chunk
 * manager to set up materials.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using System.IO;

namespace RallaNo.Graphics
{
    public class MaterialManager
    {
        static List<Material> MaterialList = new List<Material>();
        static Dictionary<string, Material> MaterialMap = new Dictionary<string, Material>();

        public static void Load(string Path)
        {
            // The file layout is an Int32 count, then for each entry a length-prefixed name, an
            // Int32 byte count and that many image bytes.
            BinaryReader reader = new BinaryReader(File.Open(Path, FileMode.Open));
            int nSize = reader.ReadInt32();
            for (int i = 0; i < nSize; i++)
            {
                string name = reader.ReadString();
                int size = reader.ReadInt32();
                byte[] memory = reader.ReadBytes(size);
                MemoryStream strm = new MemoryStream(memory);
                Texture2D texture = Texture2D.FromFile(Engine.Get().GraphicsDevice, strm);
                AddMaterial(name, texture);
            }
            reader.Close();
            RallaNo.MapEngine.ChunkManager.SetupMaterials();
        }

        public static int AddMaterial(string Name, Texture2D texture)
        {
            // IDs are 1-based, so ID 0 stays free to mean no material; a repeated name keeps both
            // list entries, but the map points at the newest.
            Material m = new Material(Name, texture, MaterialList.Count + 1);
            MaterialList.Add(m);
            MaterialMap[Name] = m;
            m.ID = MaterialList.Count;
            return MaterialList.Count;
        }

        public static int MaterialCount()
        {
            return MaterialList.Count;
        }

        public static Material GetMaterial(int nIndex)
        {
            if (nIndex == 0)
                return null;
            return MaterialList[nIndex - 1];
        }

        public static Material GetMaterial(string name)
        {
            return MaterialMap[name];
        }
    }
}
