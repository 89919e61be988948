namespace RallaNo
{
    /// <summary>
    /// What a state asks of its machine after Enter/During/Exit: stay in it, or leave it for the next state.
    /// </summary>
    public enum StateAction
    {
        saContinue = 0,
        StateAction_Keep = saContinue,
        Stay = saContinue,
        Idle = saContinue,
        Continue = saContinue,

        saPop = 1,
        StateAction_Change = saPop,
        Remove = saPop,
        End = saPop
    }
}
