namespace RallaNo
{
    /// <summary>
    /// The draw pass a state is drawn in. There is one pass a frame; the names are one value.
    /// </summary>
    public enum Stage
    {
        sScene = 0,
        Post = sScene,
        AfterOffsets = sScene,
        PostEffects = sScene,
        Inside = sScene
    }
}
