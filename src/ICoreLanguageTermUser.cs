/// <summary>
/// Contract with a single ReloadTerm method for implementers.
/// </summary>
public interface ICoreLanguageTermUser
{
    void ReloadTerm();
}
