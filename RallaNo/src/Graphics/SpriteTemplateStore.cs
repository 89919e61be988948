/*
 * Keeps sprite templates by name. A subclass fills them in InitialiseTemplates through
 * AddSpriteTemplate, and CreateSprite builds sprites from them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RallaNo.Graphics
{
    public abstract class SpriteTemplateStore
    {


        public Dictionary<string, SpriteTemplate> TemplateMap = new Dictionary<string, SpriteTemplate>();
        /// <summary>
        /// Holds the templates in the order they were added.
        /// </summary>
        public List<SpriteTemplate> TemplateList = new List<SpriteTemplate>();

        public abstract void InitialiseTemplates();

        public virtual Sprite CreateSprite(string SpriteTemplateName)
        {
            // An unknown name throws KeyNotFoundException.
            return new Sprite(TemplateMap[SpriteTemplateName]);
        }

        public virtual Sprite CreateSimpleSprite(Texture2D texture)
        {
            return new Sprite(texture);
        }

        public virtual Sprite CreateSimpleSprite(Texture2D texture, RectangleF rect)
        {
            return new Sprite(texture, rect);
        }

        public SpriteTemplate AddSpriteTemplate(string Name)
        {
            SpriteTemplate newTemplate = new SpriteTemplate(Name);
            // A repeated name replaces the map entry, while TemplateList keeps both templates.
            TemplateMap[newTemplate.Name] = newTemplate;
            TemplateList.Add(newTemplate);
            return newTemplate;
        }
    }
}
