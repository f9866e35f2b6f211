/// <summary>
/// Counts passes up to a limit: IsBelowMaxCount checks, then increments, so maxCount 3 gives true
/// three times, then false until Reset.
/// </summary>
public class LoopSupplier
{
    #region variables
    public int maxCount;
    public int counter;
    #endregion

    #region constructors
    public LoopSupplier(int maxCount)
    {
        this.maxCount = maxCount;
    }
    #endregion

    #region control_functions
    public void Reset()
    {
        this.counter = 0;
    }
    #endregion

    #region access_functions
    public bool IsBelowMaxCount()
    {
        return (counter++ < maxCount);
    }
    #endregion
}
