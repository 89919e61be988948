using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RallaNo.Graphics
{
    public abstract class SpriteTemplateStore
    {


        public Dictionary<string, SpriteTemplate> TemplateMap = new Dictionary<string, SpriteTemplate>();
        public List<SpriteTemplate> TemplateList = new List<SpriteTemplate>();

        public abstract void InitialiseTemplates();

        public virtual Sprite CreateSprite(string SpriteTemplateName)
        {
            Sprite newSprite = new Sprite(TemplateMap[SpriteTemplateName]);
            return newSprite;
        }

        public virtual Sprite CreateSimpleSprite(Texture2D texture)
        {
            Sprite sprite = new Sprite(texture);
            return sprite;
        }

        public virtual Sprite CreateSimpleSprite(Texture2D texture, RectangleF rect)
        {
            Sprite sprite = new Sprite(texture, rect);
            return sprite;
        }

        public SpriteTemplate AddSpriteTemplate(string Name)
        {
            SpriteTemplate newTemplate = new SpriteTemplate(Name);
            TemplateMap[newTemplate.Name] = newTemplate;
            TemplateList.Add(newTemplate);
            return newTemplate;
        }
    }
}
