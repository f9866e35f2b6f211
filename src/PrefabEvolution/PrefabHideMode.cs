/*
 * Enum of two prefab hiding modes, Open and Closed.
 */
namespace PrefabEvolution
{
    public enum PrefabHideMode { Open, Closed }
}
