/*
 * Checks a cell's building, resource and villager bookkeeping, its adoption on Start of objects
 * under its building spot, its reactions to the command and rotation states, and its save round
 * trip. Most tests take cells from StartedCells and new objects from New. They then assert on the
 * cell's queries and on TownManager.Instance.buildings.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class CellTests
{
    [Fact]
    public void SetBuildingPlacesCountsAndHidesTheResourceButRefusesASecondOrNull()
    {
        Cell cell = StartedCells()[1];
        NaturalResourceSupply resource = New<NaturalResourceSupply>();
        cell.SetNaturalResource(resource);
        Building building = New<Building>();

        cell.SetBuilding(building);
        Building second = New<Building>();
        // A second building and a null are both refused: the first building stays, the town list
        // keeps one entry, and the second never gets an OwnCell.
        cell.SetBuilding(second);
        cell.SetBuilding(null);

        Assert.Same(cell.BuildingPosition, building.transform.parent);
        Assert.Same(cell, building.OwnCell);
        Assert.Same(building, cell.GetBuilding());
        Assert.Equal(new List<Building> { building }, TownManager.Instance.buildings);
        // Placing a building hides the cell's resource object.
        Assert.False(resource.gameObject.activeSelf);
        Assert.Null(second.OwnCell);
    }

    [Fact]
    public void RemoveKeepsTheBuildingWhileDemolishDestroysOnlyADemolishableOne()
    {
        Cell cell = StartedCells()[1];
        NaturalResourceSupply resource = New<NaturalResourceSupply>();
        cell.SetNaturalResource(resource);
        Building removed = New<Building>();
        cell.SetBuilding(removed);

        // Removing unlinks the building from the cell and the town list but leaves it alive, and
        // the resource shows again.
        cell.RemoveBuilding();
        Assert.False(cell.HasBuilding());
        Assert.Empty(TownManager.Instance.buildings);
        Assert.True(removed);
        Assert.True(resource.gameObject.activeSelf);

        Building kept = New<Building>();
        kept.Demolishable = false;
        cell.SetBuilding(kept);
        // A building with Demolishable set to false survives DemolishBuilding and stays on the
        // cell.
        cell.DemolishBuilding();
        Assert.Same(kept, cell.GetBuilding());
        Assert.True(kept);

        kept.Demolishable = true;
        // Once demolishable, the building is destroyed, its OwnCell is cleared, it is unregistered
        // and the resource shows again.
        cell.DemolishBuilding();
        Assert.False(cell.HasBuilding());
        Assert.Null(kept.OwnCell);
        Assert.False(kept);
        Assert.Empty(TownManager.Instance.buildings);
        Assert.True(resource.gameObject.activeSelf);
    }

    [Fact]
    public void OccupancyAndTheReportedResourceFollowTheBuildingTheResourceAndThePermission()
    {
        List<Cell> cells = StartedCells();
        Cell cell = cells[1];
        Assert.False(cell.IsOccupied());
        Assert.Null(cell.GetNaturalResource());

        NaturalResourceSupply resource = New<NaturalResourceSupply>();
        // A resource with supply occupies the cell; at zero supply it is depleted and no longer
        // does.
        resource.Supply = 3;
        cell.SetNaturalResource(resource);
        Assert.True(cell.IsOccupied());
        Assert.Same(resource, cell.GetNaturalResource());
        Assert.Same(cell.BuildingPosition, resource.transform.parent);

        resource.Supply = 0;
        Assert.False(cell.IsOccupied());

        cell.SetBuilding(New<Building>());
        Assert.True(cell.IsOccupied());
        // With a building present, the cell reports no resource even though one was set.
        Assert.Null(cell.GetNaturalResource());

        // A cell where the player may not build counts as occupied even while empty.
        cells[2].PlayerMayBuildBuildHere = false;
        Assert.True(cells[2].IsOccupied());
    }

    [Fact]
    public void StartAdoptsWhatStandsUnderTheSpotUnlessSaveDataWasLoaded()
    {
        List<Cell> cells = Cells(Board(Template(4)));
        Building building = New<Building>();
        // The objects are parented under the spots before the first frame, so Start finds them
        // there.
        building.transform.SetParent(cells[1].BuildingPosition, false);
        NaturalResourceSupply resource = New<NaturalResourceSupply>();
        resource.transform.SetParent(cells[2].BuildingPosition, false);
        Building ignored = New<Building>();
        ignored.transform.SetParent(cells[3].BuildingPosition, false);
        // Cell 3 gets save data, which the test expects to stop it from adopting what stands under
        // its spot.
        cells[3].SaveData = new JObject();

        Engine.Frame(0.1f);

        Assert.Same(building, cells[1].GetBuilding());
        // Adopting marks the building as constructed and registers it with the town.
        Assert.True(building.Constructed);
        Assert.Contains(building, TownManager.Instance.buildings);
        Assert.Same(resource, cells[2].GetNaturalResource());
        Assert.Same(cells[2], resource.OwnCell);
        Assert.False(cells[3].HasBuilding());
        Assert.False(ignored.Constructed);
    }

    [Fact]
    public void VillagersRegisterOnceOnTheirOwnCellAndClearWhenRotationEnds()
    {
        List<Cell> cells = StartedCells();
        Villager villager = New<Villager>();

        cells[1].RegisterToCell(villager);
        // Registering the same villager twice leaves a single entry.
        cells[1].RegisterToCell(villager);

        Assert.Equal(new List<Villager> { villager }, cells[1].GetRegisteredVillagers());
        Assert.Empty(cells[2].GetRegisteredVillagers());
        // Leaving the rotation state empties the cell's villager list.
        cells[1].OnExitRotationState();
        Assert.Empty(cells[1].GetRegisteredVillagers());
    }

    [Fact]
    public void EnteringTheCommandStateRegrowsOnlyAFreeCellsResource()
    {
        List<Cell> cells = StartedCells();
        NaturalResourceSupply free = New<NaturalResourceSupply>();
        free.Regrowth = 2;
        cells[1].SetNaturalResource(free);
        NaturalResourceSupply built = New<NaturalResourceSupply>();
        built.Regrowth = 2;
        cells[2].SetNaturalResource(built);
        // Cell 2's resource has a building over it, so only cell 1's regrows: 0 + 2 gives 2, while
        // cell 2 stays at 0.
        cells[2].SetBuilding(New<Building>());

        foreach (Cell cell in cells)
        {
            cell.OnEnterCommandState();
        }

        Assert.Equal(2, free.Supply);
        Assert.Equal(0, built.Supply);
    }

    [Fact]
    public void SaveAndLoadRoundTripTheCellIndex()
    {
        Cell cell = StartedCells()[1];
        cell.CellIndex = 3;

        // OnSave writes the index under "CellID". Zeroing it before LoadData proves the value
        // comes back from SaveData.
        cell.OnSave();
        cell.CellIndex = 0;
        cell.LoadData();

        Assert.Equal(3, (int)cell.SaveData["CellID"]);
        Assert.Equal(3, cell.CellIndex);
    }
}
