namespace WelbeVel.Audio
{
    /// <summary>
    /// Mixer group names, each also the mixer's exposed volume parameter.
    /// </summary>
    public enum SoundType
    {
        Master,
        Music,
        FX,
        UI
    }
}
