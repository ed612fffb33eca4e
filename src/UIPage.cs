/// <summary>
/// Page indices of the steering tutorial's sequence, for UIPageSequence.SkipTo: the driving page
/// (0) comes first, then the touch and tilt pages, then the targeting (radar) page, which is the
/// page after Tilt, and the last page.
/// </summary>
public static class UIPage
{
    public const int Rotate = 1;
    public const int Tilt = 2;
    public const int Targetting = 3;
}
