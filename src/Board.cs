/*
 * Keeps the generated rings and the cell highlight settings. Generate has the template clear this
 * board and then build its rings. Start, on the first frame, hands the speed and both gradients to
 * each cell of each ring.
 */
using UnityEngine;
using System.Collections.Generic;

public class Board : MonoBehaviour
{
    public List<Ring> rings = new List<Ring>();

    public BoardTemplate Template;

    public float HighlightSpeed;
    public Gradient HoverHighlightGradient;
    public Gradient DragHighlightGradient;

    void Start()
    {
        foreach (Ring ring in rings)
        {
            foreach (Cell cell in ring.cells)
            {
                cell.SetHighlightSettings(HighlightSpeed, HoverHighlightGradient, DragHighlightGradient);
            }
        }
    }

    [ContextMenu("Generate")]
    public void Generate()
    {
        Template.Clear(this);
        Template.CreateGameObjects(this);
    }
}
