/*
 * The data of one generated ring: its cells, inner and outer radius, thickness, rotation range and
 * links to other rings, plus a flag for the town centre ring.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ring : MonoBehaviour
{
    public List<Cell> cells = new List<Cell>();
    public bool isTownCenterRing;

    public float MinimumRotation;
    public float MaximumRotation;

    public float Thickness;
    public float InnerRadius;
    public float OuterRadius;

    public List<RingRelationship> ringRelationships = new List<RingRelationship>();
}
