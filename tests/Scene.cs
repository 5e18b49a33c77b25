using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the editor's part: a town manager, a Cell prefab kept under an inactive object, and a generated board.
static class Scene
{
    public static T New<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

    public static BoardTemplate Template(params int[] cellsPerRing)
    {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Cell prefab = new GameObject("Cell").AddComponent<Cell>();
        prefab.transform.SetParent(prefabs.transform, false);
        prefab.GetComponent<Renderer>().material = new Material();

        BoardTemplate template = ScriptableObject.CreateInstance<BoardTemplate>();
        template.CellPrefab = prefab;
        template.MeshResolutionPerCell = 3;
        template.HeightOffset = 0.1f;
        template.TownCenterTemplate = new BoardTemplate.RingTemplate { Thickness = 2, NumberOfCells = 1 };
        template.rings = cellsPerRing.Select(n => new BoardTemplate.RingTemplate { Thickness = 1, NumberOfCells = n }).ToList();
        template.RingRelationships = new BoardTemplate.RingRelationshipOptions { Count = 1, MinimumMultiplier = 0.5f, MaximumMultiplier = 2 };
        return template;
    }

    public static Board Board(BoardTemplate template)
    {
        New<TownManager>();
        Board board = New<Board>();
        board.Template = template;
        board.Generate();
        return board;
    }

    public static List<Cell> Cells(Board board) => board.rings.SelectMany(r => r.cells).ToList();

    // A started board of a centre and one ring of four cells.
    public static List<Cell> StartedCells()
    {
        List<Cell> cells = Cells(Board(Template(4)));
        Engine.Frame(0.1f);
        return cells;
    }
}
