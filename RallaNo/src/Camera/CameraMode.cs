namespace RallaNo.Camera
{
    /// <summary>
    /// What the SmartCamera is doing.
    /// </summary>
    public enum CameraMode
    {
        Free,
        MovingToPoint,
        FollowCharacter
    }
}
