/*
 * Registers itself as Instance on Awake, so it must exist before anything uses Instance. It keeps
 * a plain list of buildings: Add keeps duplicates, and Remove drops the first match.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownManager : MonoBehaviour
{
    public static TownManager Instance;

    public List<Building> buildings = new List<Building>();

    void Awake()
    {
        Instance = this;
    }

    public void AddBuilding(Building building)
    {
        buildings.Add(building);
    }

    public void RemoveBuilding(Building building)
    {
        buildings.Remove(building);
    }
}
