// Default is the flag every page ends with; it belongs to no page of its own.
public enum FlagCategory
{
    Default,
    National,
    Special
}
