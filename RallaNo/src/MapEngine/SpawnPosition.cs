namespace RallaNo.MapEngine
{
    /// <summary>
    /// A place where the player may start.
    /// </summary>
    public class SpawnPosition
    {
        public float x;
        public float y;
        public MapLayer Layer;
    }
}
