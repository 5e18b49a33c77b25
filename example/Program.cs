/*
 * Wires a scene by hand. The TownManager is created first so that its Awake fills
 * TownManager.Instance before anything else runs. The template gets its cell prefab before the
 * JSON is laid over it. The board's highlight settings are set before Generate and before the
 * first frame, whose Start calls hand them to the cells.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

// Plays the editor's and the player's part: builds the scene, generates a board from a JSON template
// (the first argument, else board.json), runs a few frames and prints the board.
new GameObject("Town Manager").AddComponent<TownManager>();

var prefabs = new GameObject("Prefabs");
// Engine.Frame skips objects that are not active in the hierarchy, so the prefab cell under this
// holder never gets Start or Update.
prefabs.SetActive(false);
Cell prefab = new GameObject("Cell").AddComponent<Cell>();
prefab.transform.SetParent(prefabs.transform, false);
prefab.GetComponent<Renderer>().material = new Material();

BoardTemplate template = ScriptableObject.CreateInstance<BoardTemplate>();
template.CellPrefab = prefab;
// PopulateObject sets only the members named in the JSON, so the CellPrefab set above stays unless
// the file names it.
JsonConvert.PopulateObject(File.ReadAllText(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "board.json")), template);

Board board = new GameObject("Board").AddComponent<Board>();
board.Template = template;
board.HighlightSpeed = 5;
board.HoverHighlightGradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.clear, 0), new GradientColorKey(new Color(1, 1, 1, 0.3f), 1) } };
board.DragHighlightGradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.clear, 0), new GradientColorKey(new Color(0, 0.5f, 1, 0.5f), 1) } };
board.Generate();

for (int frame = 0; frame < 3; frame++)
{
    Engine.Frame(1f / 60f);
}

foreach (Ring ring in board.rings)
{
    Console.WriteLine($"{ring.gameObject.name}: radius {ring.InnerRadius} to {ring.OuterRadius}, rotation {ring.MinimumRotation} to {ring.MaximumRotation}, {ring.cells.Count} cells");
    foreach (RingRelationship relationship in ring.ringRelationships)
    {
        Console.WriteLine($"  related to {relationship.OtherRing.gameObject.name}, multiplier {relationship.Multiplier:F3}");
    }
    foreach (Cell cell in ring.cells)
    {
        Console.WriteLine($"  {cell.gameObject.name}, index {cell.CellIndex}, building spot at {cell.BuildingPosition.position}");
    }
}
