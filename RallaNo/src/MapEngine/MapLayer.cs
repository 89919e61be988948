namespace RallaNo.MapEngine
{
    /// <summary>
    /// A depth plane of the map; entities on it draw their models at its depth (Z).
    /// </summary>
    public class MapLayer
    {
        public string name;
        public float depth;
    }
}
