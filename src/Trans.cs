/// <summary>
/// Constants that hold TransitionType values as ints, the form that Transition's type field and
/// Calc take.
/// </summary>
public static class Trans
{
    public const int SQUARE_OUT = (int)TransitionType.QUAD;
    public const int QUAD_IN = (int)TransitionType.QUAD;
    public const int BACK_OUT = (int)TransitionType.BACK;
    public const int HORIZONTAL_TRIANGLE_IN = (int)TransitionType.LINEAR;
    public const int CIRCULAR_OUT = (int)TransitionType.CIRC;
}
