// Account stores the int and loads 1 (Touch) by default.
public enum ControlType
{
    Tilt,
    Touch
}
