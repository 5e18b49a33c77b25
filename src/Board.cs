using UnityEngine;
using System.Collections.Generic;

public class Board : MonoBehaviour
{
    public List<Ring> rings = new List<Ring>();
}
