namespace RallaNo
{
    /// <summary>
    /// How a PrimitiveBatch samples outside its texture.
    /// </summary>
    public enum WrapMode
    {
        Clamp
    }
}
