/// <summary>
/// Links a ring to another ring with a multiplier; the tests expect each pair's two multipliers to
/// multiply to one.
/// </summary>
[System.Serializable]
public class RingRelationship
{
    public Ring OtherRing;
    public float Multiplier;

    public RingRelationship(Ring otherRing, float multiplier)
    {
        OtherRing = otherRing;
        Multiplier = multiplier;
    }
}
