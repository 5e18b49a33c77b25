/*
 * A resource standing on a cell's spot. SetPosition parents it to the spot at that spot's local
 * origin, and Hide and Show toggle its object. Each entry into the command state adds Regrowth to
 * Supply, and a Supply of zero or below counts as depleted.
 */
using UnityEngine;

public class NaturalResourceSupply : MonoBehaviour
{
    public Cell OwnCell;
    public int Supply;
    public int Regrowth;

    public void SetPosition(Transform spot)
    {
        transform.SetParent(spot, false);
        transform.localPosition = Vector3.zero;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public bool IsDepleted()
    {
        return Supply <= 0;
    }

    public void OnEnterCommandState()
    {
        Supply += Regrowth;
    }
}
