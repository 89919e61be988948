namespace RallaNo.MapEngine
{
    /// <summary>
    /// A named point placed in the map for the game's scripts (doors, lift stops, switches, ...).
    /// </summary>
    public class ScriptPosition
    {
        public string name;
        public float x;
        public float y;
        public MapLayer Layer;
    }
}
