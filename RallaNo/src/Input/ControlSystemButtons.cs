namespace RallaNo.Input
{
    /// <summary>
    /// The buttons of a control system (keyboard bindings in ControlSystem).
    /// </summary>
    public enum ControlSystemButtons
    {
        Up,
        Down,
        Left,
        Right,
        A,
        B,
        X,
        Y,
        ButtonP,
        csStart,
        SpecialX
    }
}
