using Microsoft.Xna.Framework.Graphics;

namespace RallaNo.Graphics
{
    /// <summary>
    /// A named map texture with the ID that MaterialManager numbers it by.
    /// </summary>
    public class Material
    {
        public string Name;
        public Texture2D Texture;
        public int ID;

        public Material(string name, Texture2D texture, int id)
        {
            Name = name;
            Texture = texture;
            ID = id;
        }
    }
}
