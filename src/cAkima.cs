/// <summary>
/// Holds eight float arrays, four for x and four for y, plus a point count.
/// </summary>
public struct cAkima
{
    public float[] xA;
    public float[] xB;
    public float[] xC;
    public float[] xD;
    public float[] yA;
    public float[] yB;
    public float[] yC;
    public float[] yD;
    public int _numPoints;
}
