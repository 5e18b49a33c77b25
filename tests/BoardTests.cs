using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Scene;

public class BoardTests
{
    [Fact]
    public void GenerateBuildsTheCentreThenRingsWithRadiiCellsSpotsHeightsAndLayer()
    {
        BoardTemplate template = Template(4, 6);
        // Ring 1 gets a thickness of 1.5, so its radii below come out as 3 to 4.5: it starts at
        // Ring 0's outer radius of 3.
        template.rings[1].Thickness = 1.5f;

        Board board = Board(template);

        Assert.Equal(new[] { "Town Center Circle", "Ring 0", "Ring 1" }, board.rings.Select(r => r.gameObject.name));
        Ring centre = board.rings[0];
        Assert.True(centre.isTownCenterRing);
        Assert.Equal((0f, 10000f), (centre.MinimumRotation, centre.MaximumRotation));
        NavMeshModifier modifier = centre.GetComponent<NavMeshModifier>();
        Assert.True(modifier.overrideArea);
        Assert.Equal(1, modifier.area);
        Assert.Equal("Town Center Cell", Assert.Single(centre.cells).gameObject.name);
        // Ring 0 spans 2 to 3, and Ring 1 begins where Ring 0 ends.
        Assert.Equal((2f, 3f), (board.rings[1].InnerRadius, board.rings[1].OuterRadius));

        Ring ring = board.rings[2];
        Assert.Equal((3f, 4.5f, 1.5f), (ring.InnerRadius, ring.OuterRadius, ring.Thickness));
        Assert.Equal(Enumerable.Range(0, 6).Select(i => "Cell 1-" + i), ring.cells.Select(c => c.gameObject.name));
        Assert.Equal(Enumerable.Range(0, 6), ring.cells.Select(c => c.CellIndex));
        Assert.All(board.rings, r => Assert.Equal(8, r.gameObject.layer));
        // Each ring sits 0.1 lower than the one before it: Ring 0 at -0.1 and Ring 1 at -0.2,
        // compared to four decimals.
        Assert.Equal(-0.1f, board.rings[1].transform.position.y, 4);
        Assert.Equal(-0.2f, ring.transform.position.y, 4);

        // Cell 1 of six covers 60 to 120 degrees from forward around up: its spot is at 90 degrees, radius 3.75.
        Vector3 spot = ring.cells[1].BuildingPosition.position;
        // The radius of 3.75 is the midpoint of 3 and 4.5. A y of -0.19 puts the spot 0.01 above
        // Ring 1's -0.2. Rounding to four places absorbs float error from the rotation.
        Assert.Equal((3.75f, -0.19f, 0f), (MathF.Round(spot.x, 4), MathF.Round(spot.y, 4), MathF.Round(spot.z, 4)));
    }

    [Fact]
    public void RingsSitUnderABoardAwayFromTheOrigin()
    {
        Board board = Board(Template(4));
        // Moving the board and generating again checks that rings follow their parent: Ring 0
        // lands at the board's x and z, and 0.1 below its y of 1.
        board.transform.position = new Vector3(5, 1, 3);

        board.Generate();

        Vector3 ring = board.rings[1].transform.position;
        Assert.Equal((5f, 0.9f, 3f), (ring.x, MathF.Round(ring.y, 4), ring.z));
    }

    [Fact]
    public void MeshesFaceUpAndTheirUvSetsStayWithinZeroToOne()
    {
        Board board = Board(Template(4, 6));
        Mesh cellMesh = board.rings[1].cells[0].GetComponent<MeshFilter>().mesh;

        foreach (Mesh mesh in board.rings.Select(r => r.GetComponent<MeshFilter>().mesh).Append(cellMesh))
        {
            // Unit normals with a y above 0.999 mean every vertex of these meshes faces straight
            // up.
            Assert.All(mesh.normals, n => Assert.True(n.y > 0.999f));
            // When uv2 is null only uv is checked; the bounds allow 1e-4 of float error past 0 and
            // 1.
            foreach (Vector2 uv in mesh.uv.Concat(mesh.uv2 ?? new Vector2[0]))
            {
                Assert.InRange(uv.x, -1e-4f, 1.0001f);
                Assert.InRange(uv.y, -1e-4f, 1.0001f);
            }
        }
    }

    [Fact]
    public void RelationshipsPairEachRingOnceWithReciprocalMultipliers()
    {
        BoardTemplate template = Template(4, 4, 4, 4);
        // Five pairs and a minimum above the maximum are asked for on purpose. The assert below
        // expects generation to cut Count to 2, swap the bounds to 2 and 3, and write them back
        // into the template.
        template.RingRelationships = new BoardTemplate.RingRelationshipOptions { Count = 5, MinimumMultiplier = 3, MaximumMultiplier = 2 };

        Board board = Board(template);

        Assert.Equal((2, 2f, 3f), (template.RingRelationships.Count, template.RingRelationships.MinimumMultiplier, template.RingRelationships.MaximumMultiplier));
        List<Ring> related = board.rings.Where(r => r.ringRelationships.Count > 0).ToList();
        // Two pairs touch four distinct rings, each holding exactly one relationship.
        Assert.Equal(4, related.Count);
        foreach (Ring ring in related)
        {
            RingRelationship relationship = Assert.Single(ring.ringRelationships);
            RingRelationship back = Assert.Single(relationship.OtherRing.ringRelationships);
            Assert.Same(ring, back.OtherRing);
            // Reciprocal multipliers: a pair such as 2.5 and 0.4 multiplies to 1, and the larger
            // of the two must fall between 2 and 3.
            Assert.Equal(1f, relationship.Multiplier * back.Multiplier, 4);
            Assert.InRange(Math.Max(relationship.Multiplier, back.Multiplier), 2f, 3f);
        }
    }

    [Fact]
    public void DebugColouringAlternatesTheDebugMaterialsAndRedsOnlyEachFirstCell()
    {
        BoardTemplate template = Template(4, 3);
        template.Debug = true;

        Board board = Board(template);

        foreach (Ring ring in board.rings)
        {
            Assert.False(ring.GetComponent<Renderer>().enabled);
            for (int i = 0; i < ring.cells.Count; i++)
            {
                Material material = ring.cells[i].GetComponent<Renderer>().material;
                // StartsWith is used because reading Renderer.material hands back a per-renderer
                // copy whose name gains " (Instance)".
                Assert.StartsWith(i % 2 == 0 ? "Debug_01" : "Debug_02", material.name);
                // Only cell 0 of each ring is red; == compares within the stub's squared-distance
                // tolerance.
                Assert.Equal(i == 0, material.color == Color.red);
            }
        }
        // The loaded asset itself never turns red, because the red went onto a renderer's own
        // copy.
        Assert.True(Resources.Load<Material>("Debug_01").color != Color.red);
    }

    [Fact]
    public void GeneratingAgainDestroysTheFirstRings()
    {
        Board board = Board(Template(4));
        List<Ring> first = board.rings.ToList();

        board.Generate();

        // Destroyed objects convert to false, so every first ring and its cells count as gone.
        Assert.All(first, r => Assert.False(r));
        Assert.False(first[1].cells[0]);
        Assert.Equal(2, board.rings.Count);
        Assert.All(board.rings, r => Assert.True(r));
        // The board has two children, not four, because DestroyImmediate detaches the old rings
        // from it first.
        Assert.Equal(2, board.transform.childCount);
    }

    [Fact]
    public void HighlightEasesTheHoveredCellToTheGradientsAndStops()
    {
        Color hover = new Color(1, 1, 0, 0.5f), drag = new Color(0, 0, 1, 1);
        Board board = Board(Template(4));
        board.HighlightSpeed = 5;
        board.HoverHighlightGradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.clear, 0), new GradientColorKey(hover, 1) } };
        board.DragHighlightGradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.clear, 0), new GradientColorKey(drag, 1) } };
        // This first frame runs Board.Start, which passes the speed and gradients to the cells;
        // that is why they are set before it.
        Engine.Frame(0.1f);
        Cell cell = board.rings[1].cells[0];
        // The material is fetched once; later gets return the same copy, since it already belongs
        // to this renderer.
        Material material = cell.GetComponent<Renderer>().material;
        Material neighbour = board.rings[1].cells[1].GetComponent<Renderer>().material;
        Color neighbourColour = neighbour.color;

        cell.Highlighted = true;
        Engine.Frame(0.1f);
        // After one 0.1 s frame the colour is on its way: neither clear nor hover.
        Assert.True(material.color != hover && material.color != Color.clear);
        Frames(60);
        Assert.True(material.color == hover);
        // Overwriting the colour once it has arrived, and seeing it survive a frame, shows the
        // highlight stops writing after reaching its target.
        material.color = Color.red;
        Frames(1);
        Assert.True(material.color == Color.red);

        cell.RingDragged = true;
        // Drag takes over from hover while the ring is dragged.
        Frames(60);
        Assert.True(material.color == drag);

        cell.RingDragged = false;
        cell.Highlighted = false;
        Frames(60);
        Assert.True(material.color == Color.clear);
        // With both flags off the colour eases back to clear, and the neighbour's colour never
        // moved.
        Assert.True(neighbour.color == neighbourColour);
    }

    /// <summary>
    /// Advances count frames of 0.1 s each, so 60 frames span 6 s.
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(0.1f);
        }
    }
}
