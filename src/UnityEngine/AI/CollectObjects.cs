/*
 * Defines three collection scopes with fixed integer values (0, 1 and 2), so stored or serialized
 * numbers keep their meaning.
 */
namespace UnityEngine.AI
{
    public enum CollectObjects
    {
        All = 0,
        Volume = 1,
        Children = 2,
    }
}
