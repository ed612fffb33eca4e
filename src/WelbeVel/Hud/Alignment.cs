namespace WelbeVel.Hud
{
    // The screen edge an objective icon points to; None for no edge.
    public enum Alignment
    {
        Top,
        Bottem,
        Left,
        Right,
        None
    }
}
