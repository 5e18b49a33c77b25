/*
 * The state of one building: the cell holding it, whether it may be demolished and whether
 * construction finished. Demolition only unlinks its cell.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    public Cell OwnCell;
    public bool Demolishable = true;
    public bool Constructed;

    public void OnCompletedConstruction()
    {
        Constructed = true;
    }

    public void OnDemolished()
    {
        OwnCell = null;
    }
}
