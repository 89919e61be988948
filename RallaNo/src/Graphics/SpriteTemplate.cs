namespace RallaNo.Graphics
{
    /// <summary>
    /// A named sprite description kept by a SpriteTemplateStore.
    /// </summary>
    public class SpriteTemplate
    {
        public string Name;

        public SpriteTemplate(string name)
        {
            Name = name;
        }
    }
}
