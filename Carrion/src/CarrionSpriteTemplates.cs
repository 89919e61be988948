using Microsoft.Xna.Framework;
using RallaNo;
using RallaNo.Graphics;

namespace Carrion
{
    /// <summary>
    /// Stores all textures used in game 
    /// </summary>
    class CarrionSpriteTemplates : SpriteTemplateStore 
    {
        public override void InitialiseTemplates()
        {
        }
    }
}
