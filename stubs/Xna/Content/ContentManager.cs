// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Content), written from the game's callers: loads the placeholder files under RootDirectory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        /// <summary>
        /// Internal and parameterless here; XNA's ContentManager has a public constructor that
        /// takes an IServiceProvider.
        /// </summary>
        internal ContentManager()
        {
        }

        public string RootDirectory { get; set; } = "";

        // Texture2D from .png, SpriteFont from .spritefont, Model from .model, Effect from .fx; the same asset once loaded.
        public T Load<T>(string assetName)
        {
            object asset;
            if (loaded.TryGetValue(assetName, out asset))
                return (T)asset;
            Type type = typeof(T);
            // XNA reads compiled .xnb files for every asset type; here any type other than
            // Texture2D, SpriteFont or Model is looked for as .fx. That file must exist, but it is
            // never read: the result is a bare Effect.
            string extension = type == typeof(Texture2D) ? ".png" : type == typeof(SpriteFont) ? ".spritefont" : type == typeof(Model) ? ".model" : ".fx";
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, assetName + extension);
            if (!File.Exists(path))
                throw new ContentLoadException("Content file not found: " + path);
            if (type == typeof(Texture2D))
            {
                using (FileStream stream = File.OpenRead(path))
                    asset = Texture2D.FromFile(null, stream);
            }
            else if (type == typeof(SpriteFont))
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(path);
                asset = new SpriteFont(xml.GetElementsByTagName("FontName")[0].InnerText.Trim(),
                    float.Parse(xml.GetElementsByTagName("Size")[0].InnerText, CultureInfo.InvariantCulture));
            }
            else if (type == typeof(Model))
                asset = ReadModel(path);
            else
                asset = new Effect();
            loaded[assetName] = asset;
            return (T)asset;
        }

        // Lines "box minX minY minZ maxX maxY maxZ" and "clip <Name> <seconds>"; '#' starts a comment.
        static Model ReadModel(string path)
        {
            BoundingBox box = new BoundingBox();
            Dictionary<string, TimeSpan> clips = new Dictionary<string, TimeSpan>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 7 && words[0] == "box")
                {
                    Func<int, float> f = i => float.Parse(words[i], CultureInfo.InvariantCulture);
                    box = new BoundingBox(new Vector3(f(1), f(2), f(3)), new Vector3(f(4), f(5), f(6)));
                }
                else if (words.Length == 3 && words[0] == "clip")
                    clips[words[1]] = TimeSpan.FromTicks((long)(double.Parse(words[2], CultureInfo.InvariantCulture) * TimeSpan.TicksPerSecond));
            }
            return new Model(new Dictionary<string, object> { { "BoundingBox", box }, { "Clips", clips } });
        }
    }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message)
        {
        }
    }
}
