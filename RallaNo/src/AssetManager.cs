/*
 * Keeps one loaded object per asset name. The first request for a name goes through the game's
 * content manager and is stored in a dictionary; later requests for that name return the stored
 * object.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace RallaNo
{
    /// <summary>
    /// Loads textures, fonts and models through the game's content manager, once each.
    /// </summary>
    public class AssetManager
    {
        static AssetManager Instance = new AssetManager();

        Dictionary<string, object> Assets = new Dictionary<string, object>();

        public static AssetManager Get()
        {
            return Instance;
        }

        T Load<T>(string name)
        {
            object asset;
            // The key is the name alone, so a name must always be asked for as the same type, or
            // the cast below fails.
            if (!Assets.TryGetValue(name, out asset))
            {
                asset = Engine.Get().Game.Content.Load<T>(name);
                Assets[name] = asset;
            }
            return (T)asset;
        }

        public Texture2D GetTexture(string name)
        {
            return Load<Texture2D>(name);
        }

        public SpriteFont GetFont(string name)
        {
            return Load<SpriteFont>(name);
        }

        public Model GetModel(string name)
        {
            return Load<Model>(name);
        }
    }
}
