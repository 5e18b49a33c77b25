/*
 * Represents one pie slice of a ring. It holds at most one building and an optional natural
 * resource at its BuildingPosition, fades its highlight colour, tracks villagers registered during
 * a phase, and saves its index. At Start it adopts an object already placed under
 * BuildingPosition, unless save data exists. Building and resource interact: placing a building
 * hides the resource, and removing or demolishing the building shows it again, while IsOccupied
 * and GetNaturalResource read both.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider))]
public class Cell : MonoBehaviour, GameStateListener, TwistingSerializable
{

    public int CellIndex;

    public Transform BuildingPosition;

    private Building currentBuilding;
    private NaturalResourceSupply naturalResource;
    public Ring Ring;

    [Header("Highlighting")]
    bool highlighted;
    bool ringDragged;
    Gradient HoverHighlightGradient;
    Gradient DragHighlightGradient;
    float HighlightSpeed;

    Material material;
    bool AnimatingHighlight;

    public bool PlayerMayBuildBuildHere = true;

    [SerializeField]
    private List<Villager> villagers = new List<Villager>();

    Color currentHighlightValue = new Color(0f, 0f, 0f, 0f);

    /// <summary>
    /// The setter only starts the fade when the value actually changes; Update then animates the
    /// colour until it reaches its target.
    /// </summary>
    public bool Highlighted
    {
        get
        {
            return highlighted;
        }

        set
        {
            if (highlighted != value)
            {
                highlighted = value;
                AnimatingHighlight = true;
            }
        }
    }

    public bool RingDragged
    {
        get
        {
            return ringDragged;
        }

        set
        {
            if (ringDragged != value)
            {
                ringDragged = value;
                AnimatingHighlight = true;
            }
        }
    }

    public void SetHighlightSettings(float HighlightSpeed, Gradient Hover, Gradient Drag)
    {
        this.HighlightSpeed = HighlightSpeed;
        HoverHighlightGradient = Hover;
        DragHighlightGradient = Drag;
    }
    void Start()
    {
        // Renderer.material gives this renderer its own material instance, so highlight colours do
        // not spread to other cells sharing the asset.
        material = GetComponent<Renderer>().material;

        // Requires BuildingPosition to be assigned. A child placed in the scene counts as finished
        // construction; when save data is present it is skipped.
        if (BuildingPosition.childCount > 0 && SaveData == null)
        {
            Transform building = BuildingPosition.GetChild(0);
            if (building)
            {
                Building buildingComponent = building.GetComponent<Building>();
                if (buildingComponent)
                {
                    SetBuilding(buildingComponent);
                    buildingComponent.OnCompletedConstruction();
                }

                NaturalResourceSupply resource = building.GetComponent<NaturalResourceSupply>();
                if (resource)
                {
                    SetNaturalResource(resource);
                }
            }
        }
    }


    public void Update()
    {
        if (AnimatingHighlight)
        {
            OnHighlightChanged();
        }
    }

    /// <summary>
    /// Dragging takes priority over hovering. The colour target is the end of the drag gradient
    /// when the ring is dragged, the end of the hover gradient when the cell is hovered, and the
    /// start of the hover gradient otherwise.
    /// </summary>
    private void OnHighlightChanged()
    {
        float fade = 0f;
        Gradient gradient = HoverHighlightGradient;

        if (ringDragged)
        {
            fade = 1f;
            gradient = DragHighlightGradient;
        }
        else
        {
            if (highlighted)
            {
                fade = 1f;
                gradient = HoverHighlightGradient;
            }
            else
            {
                fade = 0f;
                gradient = HoverHighlightGradient;
            }
        }

        Color value = gradient != null ? gradient.Evaluate(fade) : Color.clear;
        // Each frame moves the colour a fraction of the remaining distance: HighlightSpeed 10 at
        // 60 frames per second moves it about one sixth of the way.
        currentHighlightValue = Color.Lerp(currentHighlightValue, value, Time.deltaTime * HighlightSpeed);
        material.color = currentHighlightValue;

        if (currentHighlightValue == value)
        {
            AnimatingHighlight = false;
        }
    }

    /// <summary>
    /// Ignores duplicates; the list is cleared when the rotation state ends.
    /// </summary>
    public void RegisterToCell(Villager villager)
    {
        if (!villagers.Contains(villager))
        {
            villagers.Add(villager);
        }
    }

    public List<Villager> GetRegisteredVillagers()
    {
        // Returns the internal list itself, not a copy.
        return villagers;
    }

    public Building GetBuilding()
    {
        return currentBuilding;
    }

    /// <summary>
    /// Rejects a second building and rejects null, changing nothing in either case. Parenting with
    /// worldPositionStays false keeps the building's local offset relative to the spot.
    /// </summary>
    public void SetBuilding(Building building)
    {
        if (currentBuilding != null)
        {
            Debug.Log("Trying to set a building where there already is one in " + gameObject.name);
            return;
        }

        if (building == null)
        {
            Debug.Log("Trying to set a building which is null on " + gameObject.name);
            return;
        }

        currentBuilding = building;
        building.OwnCell = this;
        building.transform.SetParent(BuildingPosition, false);

        TownManager.Instance.AddBuilding(building);

        if (naturalResource != null)
        {
            naturalResource.Hide();
        }
    }

    /// <summary>
    /// Unlinks and unregisters the building but leaves its GameObject alive, unlike
    /// DemolishBuilding.
    /// </summary>
    public void RemoveBuilding()
    {
        TownManager.Instance.RemoveBuilding(currentBuilding);
        currentBuilding = null;

        if (naturalResource != null)
        {
            naturalResource.Show();
        }
    }

    /// <summary>
    /// Does nothing when the cell is empty or the building is not demolishable; otherwise it
    /// notifies the building before unregistering and destroying it.
    /// </summary>
    public void DemolishBuilding()
    {
        if (!currentBuilding || !currentBuilding.Demolishable)
        {
            return;
        }


        currentBuilding.OnDemolished();
        

        TownManager.Instance.RemoveBuilding(currentBuilding);
        Destroy(currentBuilding.gameObject);
        currentBuilding = null;

        if (naturalResource != null)
        {
            naturalResource.Show();
        }
    }

    public bool HasBuilding()
    {
        return currentBuilding != null;
    }

    /// <summary>
    /// Checks in order: a cell that forbids building, then a building, then a resource that is not
    /// depleted. A cell whose resource is depleted counts as free.
    /// </summary>
    public bool IsOccupied()
    {
        if (!PlayerMayBuildBuildHere)
        {
            return true;
        }
        else if (currentBuilding != null)
        {
            return true;
        }
        //Forestry can still be built if no resources are left.
        else if (naturalResource)
        {
            return !naturalResource.IsDepleted();
        }
        return false;
    }

    public void SetNaturalResource(NaturalResourceSupply naturalResource)
    {
        this.naturalResource = naturalResource;
        naturalResource.OwnCell = this;
        naturalResource.SetPosition(BuildingPosition);
    }

    /// <summary>
    /// A resource under a building is treated as absent.
    /// </summary>
    public NaturalResourceSupply GetNaturalResource()
    {
        if (currentBuilding != null)
        {
            return null;
        }

        return naturalResource;
    }

    /// <summary>
    /// Only free cells pass the command state on to their resource.
    /// </summary>
    public void OnEnterCommandState()
    {
        if (!IsOccupied() && naturalResource)
        {
            naturalResource.OnEnterCommandState();
        }
    }

    public void OnExitCommandState()
    {
        //Left empty
    }

    public void OnEvaluateBuildingAction()
    {
        //Left empty
    }

    public void OnEvaluateEnemyAction()
    {
        //Left empty
    }

    public void OnEnterRotationState()
    {
        //Left empty
    }

    public void OnExitRotationState()
    {
        villagers.Clear();
    }

    public JObject SaveData { get; set; }

    /// <summary>
    /// Only the index is saved; LoadData expects SaveData to hold the CellID key.
    /// </summary>
    public void OnSave()
    {
        SaveData = new JObject();
        SaveData.Add("CellID", CellIndex);
    }

    public void LoadData()
    {
        CellIndex = (int)SaveData["CellID"];
    }
}
