/*
 * Builds a concentric, turnable board under a Board object: a flat town center disc, then one ring
 * per RingTemplate, each split into equal pie-slice Cell objects with a building spot at their
 * middle. CreateGameObjects sets the order: the center ring first, then the outer rings, then
 * random pairings between rings, then optional debug colouring. Clear destroys whatever was added
 * to board.rings. Radii accumulate outward from the center thickness. The summed thickness of all
 * templates is passed to every mesh, so their second UV set shares one board-wide planar mapping.
 * Ring and cell meshes use matching angular steps, so cell edges line up with ring vertices.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Board", menuName = "TheTwistingTown/Board", order = 1)]
public class BoardTemplate : ScriptableObject
{
    /// <summary>
    /// Lifts the town center cell just above its disc; outer ring cells use a fixed 0.01 instead.
    /// </summary>
    private static float CELLOFFSET = 0.001f;
    public static float RINGINDICATOROFFSET = 0.002f;

    public bool Debug;
    public string Identifier = "Default";

    /// <summary>
    /// Distance each ring's mesh and cells extend inward past the ring's logical inner radius,
    /// reaching under the previous ring.
    /// </summary>
    public float Overhang;
    /// <summary>
    /// Vertical step between successive outer rings; see CreateRings.
    /// </summary>
    public float HeightOffset;

    public Material DefaultCellMaterial;
    /// <summary>
    /// Vertices along each cell's arc, which also sets the ring mesh resolution; createCellMesh
    /// divides the cell angle by one less than this value.
    /// </summary>
    public int MeshResolutionPerCell;

    public Cell CellPrefab;
    public Material DefaultGroundMaterial;




    public RingTemplate TownCenterTemplate;
    /// <summary>
    /// Outer rings, ordered from the center outward; their thicknesses stack.
    /// </summary>
    public List<RingTemplate> rings = new List<RingTemplate>();

    public RingRelationshipOptions RingRelationships;

    #region Mesh Creation
    /// <summary>
    /// Builds one arc strip spanning cellAngle degrees, starting at forward and turning around the
    /// up axis, with resolution vertices on the inner radius (indices 0 to resolution-1) followed
    /// by the same number on the outer radius. Example: cellAngle 90 and resolution 5 give a 22.5
    /// degree step and vertices at 0, 22.5, 45, 67.5 and 90 degrees.
    /// </summary>
    private Mesh createCellMesh(float cellAngle, float innerRadius, float outerRadius, int resolution)
    {
        float angle = (cellAngle) / (resolution - 1);

        Vector3 unitvector = Vector3.forward;
        Vector3[] vertices = new Vector3[resolution * 2];

        int inner = resolution;
        for (int i = 0; i < resolution; i++)
        {

            vertices[i] = unitvector * innerRadius;
            vertices[inner + i] = unitvector * outerRadius;

            // Because the vector is rotated after it is stored, the last vertex lands exactly on
            // cellAngle and the strip stays open, unlike the closed ring mesh.
            unitvector = Quaternion.AngleAxis(angle, Vector3.up) * unitvector;
        }

        int[] triangles = new int[resolution * 2 * 3];

        // One quad per gap between neighbouring vertices gives resolution-1 quads, each made of
        // two triangles written six indices apart.
        for (int i = 0; i < resolution - 1; ++i)
        {
            //inner loop
            int a0 = i + 0;
            int b0 = i + 1;
            //outer loop
            int a1 = inner + i + 0;
            int b1 = inner + i + 1;

            triangles[6 * i + 0] = b1;
            triangles[6 * i + 1] = a0;
            triangles[6 * i + 2] = a1;

            triangles[6 * i + 3] = a0;
            triangles[6 * i + 4] = b1;
            triangles[6 * i + 5] = b0;
        }

        Vector2[] uvs = new Vector2[resolution * 2];

        for (int i = 0; i < resolution; ++i)
        {
            // U runs from 0 to 1 along the arc and equals i/(resolution-1); V is 0 on the inner
            // edge and 1 on the outer. With resolution 5 the U values are 0, 0.25, 0.5, 0.75 and
            // 1.
            uvs[i] = new Vector2(Mathf.Lerp(0, 1, i * angle / cellAngle), 0);
            uvs[inner + i] = new Vector2(Mathf.Lerp(0, 1, i * angle / cellAngle), 1);
        }

        Mesh m = new Mesh { vertices = vertices, triangles = triangles, uv = uvs };
        m.RecalculateNormals();
        return m;
    }

    #endregion
    /// <summary>
    /// Swaps in an empty list before destroying anything, then removes the old rings from last to
    /// first. DestroyImmediate also works outside play mode, and destroying a ring object takes its
    /// cells and building spots with it. Only objects listed in board.rings are touched.
    /// </summary>
    public void Clear(Board board)
    {
        List<Ring> oldRings = board.rings;
        board.rings = new List<Ring>();

        for(int i = oldRings.Count - 1; i >= 0; i--)
        {
            DestroyImmediate(oldRings[i].gameObject);
        }
    }

    /// <summary>
    /// This only appends to board.rings, so call Clear first if the board already has rings. The
    /// town center is always built; with no ring templates the method returns before pairing rings
    /// and before applying debug materials.
    /// </summary>
    public void CreateGameObjects(Board board)
    {
        CreateTownCenterRing(board);

        if (rings.Count < 1)
        {
            return;
        }

        CreateRings(board);
        // Runs after all rings exist, because it pairs rings drawn from board.rings, and that list
        // includes the town center ring.
        RingRelationships.Create(board);

        if (Debug)
        {
            Material DebugMat1 = Resources.Load<Material>("Debug_01");
            Material DebugMat2 = Resources.Load<Material>("Debug_02");

            // Hides each ring's ground mesh and alternates two debug materials over its cells, so
            // cell boundaries stand out and the first cell of each ring shows in red.
            foreach (Ring ring in board.rings)
            {
                //for debug
                ring.GetComponent<Renderer>().enabled = false;
                //every other will have a debug material
                bool toggle = true;
                foreach (Cell cell in ring.cells)
                {
                    Material mat = (toggle) ? DebugMat1 : DebugMat2;
                    cell.gameObject.GetComponent<MeshRenderer>().material = mat;
                    toggle = !toggle;
                }
                //set the first cell to red
                ring.cells[0].GetComponent<MeshRenderer>().material.color = Color.red;
            }
        }
    }
    private void CreateTownCenterRing(Board board)
    {

        // Summed thickness of every template, used as the second UV scale so the disc shares the
        // board-wide mapping with the rings.
        float currentTotalRadius = GetTotalRadius();

        GameObject townCenterRing = new GameObject("Town Center Circle");
        townCenterRing.transform.SetParent(board.transform, false);
        townCenterRing.transform.localPosition = Vector3.zero;
        townCenterRing.transform.rotation = Quaternion.identity;
        townCenterRing.gameObject.layer = LayerMask.NameToLayer("Rings");

        Ring ring = townCenterRing.AddComponent<Ring>();
        ring.isTownCenterRing = true;
        ring.MinimumRotation = 0f;
        // The town center gets fixed rotation bounds of 0 and 10000 instead of template values.
        ring.MaximumRotation = 10000f;

        // The segment count grows with the radius: Thickness 2 gives ceil(4 * pi * 2) = 26 rim
        // vertices. The same mesh is reused below for the cell's filter and collider.
        Mesh mesh = TownCenterTemplate.createCircleMesh(TownCenterTemplate.Thickness, Mathf.CeilToInt(Mathf.PI * 4 * TownCenterTemplate.Thickness), currentTotalRadius);
        townCenterRing.gameObject.AddComponent<MeshFilter>().mesh = mesh;
        townCenterRing.gameObject.AddComponent<MeshCollider>();
        townCenterRing.gameObject.AddComponent<MeshRenderer>().material = DefaultGroundMaterial;

        // Marks the disc as navigation area 1 for NavMesh building.
        NavMeshModifier navmod = townCenterRing.gameObject.AddComponent<NavMeshModifier>();
        navmod.overrideArea = true;
        navmod.area = 1;

        Cell townCenterCell = Cell.Instantiate<Cell>(CellPrefab);
        townCenterCell.gameObject.name = "Town Center Cell";
        townCenterCell.transform.SetParent(townCenterRing.transform, false);
        townCenterCell.transform.localPosition = Vector3.up * CELLOFFSET;
        townCenterCell.transform.rotation = Quaternion.identity;
        townCenterCell.gameObject.GetComponent<MeshFilter>().mesh = mesh;
        townCenterCell.gameObject.GetComponent<MeshCollider>().sharedMesh = mesh;

        // The building spot keeps its default local position, so it sits at the disc center.
        GameObject trans = new GameObject("Building Spot Town Center Cell");
        trans.transform.SetParent(townCenterCell.transform, false);
        townCenterCell.BuildingPosition = trans.transform;

        // Cell and ring reference each other; the town center ring holds only this one cell.
        ring.cells.Add(townCenterCell);
        townCenterCell.Ring = ring;

        board.rings.Add(ring);
    }

    /// <summary>
    /// Lays out rings outward from the town center, each ring's inner radius being the previous
    /// outer radius. Example: center thickness 2, ring thicknesses 1.5 and 1, Overhang 0.2. Ring 0
    /// then spans 2 to 3.5 with its mesh starting at 1.8, and Ring 1 spans 3.5 to 4.5 with its mesh
    /// starting at 3.3.
    /// </summary>
    private void CreateRings(Board board)
    {
        int ringIndex = 0;
        float previousRingRadius = 0;

        float currentOuterRadius = TownCenterTemplate.Thickness;

        float currentTotalRadius = GetTotalRadius();


        foreach (RingTemplate ringTemplate in rings)
        {
            GameObject newRing = new GameObject("Ring " + ringIndex);
            newRing.transform.SetParent(board.transform, false);
            // Each ring sits HeightOffset lower than the previous one. Example: HeightOffset 0.1
            // places Ring 0 at -0.1 and Ring 1 at -0.2 along board.up from the board's position.
            newRing.transform.position = board.transform.position - (ringIndex + 1) * HeightOffset * board.transform.up;
            newRing.transform.rotation = Quaternion.identity;

            Ring ring = newRing.AddComponent<Ring>();
            ring.gameObject.layer = LayerMask.NameToLayer("Rings");
            ring.MinimumRotation = ringTemplate.MinimumRotation;
            ring.MaximumRotation = ringTemplate.MaximumRotation;

            previousRingRadius = currentOuterRadius;
            currentOuterRadius = previousRingRadius + ringTemplate.Thickness;

            ring.Thickness = ringTemplate.Thickness;
            ring.InnerRadius = previousRingRadius;
            ring.OuterRadius = currentOuterRadius;

            //actual mesh - subtract the overhang
            Mesh mesh = ringTemplate.createRingMesh(previousRingRadius - Overhang, currentOuterRadius, (MeshResolutionPerCell - 1) * ringTemplate.NumberOfCells, currentTotalRadius);
            ring.gameObject.AddComponent<MeshFilter>().mesh = mesh;
            ring.gameObject.AddComponent<MeshCollider>();
            ring.gameObject.AddComponent<MeshRenderer>().material = DefaultGroundMaterial;
            //'pie' pieces of the ring
            float cellAngle = 360f / ringTemplate.NumberOfCells;
            // Each ring builds one cell mesh that all its cells share; every cell is turned into
            // place by its own rotation.
            Mesh cellMesh = createCellMesh(cellAngle, previousRingRadius - Overhang, currentOuterRadius, MeshResolutionPerCell);

            int cellNumber = 0;
            for (int i = 0; i < ringTemplate.NumberOfCells; i++)
            {
                Cell cell = Cell.Instantiate<Cell>(CellPrefab);
                cell.gameObject.name = "Cell " + ringIndex + "-" + cellNumber;
                cell.CellIndex = cellNumber;
                cell.transform.SetParent(ring.transform, false);
                // Lifts each cell slightly above the ring's ground mesh.
                cell.transform.localPosition = Vector3.up * 0.01f;
                cell.transform.rotation = Quaternion.identity;

                MeshFilter filter = cell.gameObject.GetComponent<MeshFilter>();
                filter.mesh = cellMesh;
                cell.gameObject.GetComponent<MeshCollider>().sharedMesh = cellMesh;

                // Cell i covers cellAngle*i to cellAngle*(i+1) around the up axis, so cell 0
                // starts at forward, where the ring mesh also starts.
                cell.transform.Rotate(0, cellAngle * i, 0);

                GameObject trans = new GameObject("Building Spot " + ringIndex + "-" + cellNumber);
                trans.transform.SetParent(cell.transform, false);
                //At the middle of the cell
                trans.transform.Rotate(0, cellAngle / 2, 0);
                trans.transform.Translate(Vector3.forward * (currentOuterRadius + previousRingRadius) / 2);

                cell.BuildingPosition = trans.transform;

                ring.cells.Add(cell);
                cell.Ring = ring;

                cellNumber++;
            }

            board.rings.Add(ring);
           
            ringIndex++;
        }
    }

    /// <summary>
    /// Returns the outer radius of the whole board: the center thickness plus every ring thickness.
    /// A missing center template adds nothing.
    /// </summary>
    private float GetTotalRadius()
    {
        float totalRadius = 0;
        if (TownCenterTemplate != null)
        {
            totalRadius += TownCenterTemplate.Thickness;
        }
        foreach (RingTemplate ringTemplate in rings)
        {
            totalRadius += ringTemplate.Thickness;
        }
        return totalRadius;
    }

    [System.Serializable]
    public class RingRelationshipOptions
    {
        public int Count;
        public float MinimumMultiplier;
        public float MaximumMultiplier;

        /// <summary>
        /// Works on a copy of board.rings, so picking rings leaves the board's own list intact.
        /// Rings are drawn without replacement, so no ring ends up in two pairs or paired with
        /// itself. Count is capped at half the ring count, so the center plus four rings allow at
        /// most 2 pairs. Each pair gets reciprocal multipliers, for example 2 on the first ring and
        /// 0.5 on the second. A capped Count and swapped bounds are written back to these fields.
        /// </summary>
        public void Create(Board board)
        {
            List<Ring> rings = new List<Ring>();
            rings.AddRange(board.rings);

            //never have more connections than there are ring pairs
            if(rings.Count / 2 < Count)
            {
                Count = Mathf.FloorToInt(rings.Count / 2);
            }

            //we need to have max over min.
            if (MaximumMultiplier < MinimumMultiplier)
            {
                float swap = MaximumMultiplier;
                MaximumMultiplier = MinimumMultiplier;
                MinimumMultiplier = swap;
            }


            for(int i = 0; i < Count; ++i)
            {
                Ring ring1 = RemoveRandomRing(rings);
                Ring ring2 = RemoveRandomRing(rings);

                //determine the multiplier
                float multiplier = Random.Range(MinimumMultiplier, MaximumMultiplier);

                ring1.ringRelationships.Add(new RingRelationship(ring2, multiplier));
                ring2.ringRelationships.Add(new RingRelationship(ring1, 1f / multiplier));
            }
        }

        private Ring RemoveRandomRing(List<Ring> rings)
        {
            // Integer Random.Range excludes its maximum, so the index stays valid while the list
            // is non-empty.
            Ring chosenRing = rings[Random.Range(0, rings.Count)];
            rings.Remove(chosenRing);
            return chosenRing;
        }
    }

    [System.Serializable]
    public class RingTemplate
    {
        public float Thickness;
        public int NumberOfCells;

        public float MinimumRotation = 10f;
        public float MaximumRotation = 90f;

        #region Mesh Creation
        /// <summary>
        /// Builds a closed ring with resolution vertices on each circle. The index layout matches
        /// createCellMesh, but the step is 360 / resolution and the last quad wraps back to the
        /// first vertices.
        /// </summary>
        public Mesh createRingMesh(float innerRadius, float outerRadius, int resolution, float NormalUVSize)
        {
            float angle = 360f / resolution;

            Vector3 unitvector = Vector3.forward;
            Vector3[] vertices = new Vector3[resolution * 2];

            int inner = resolution;
            for (int i = 0; i < resolution; i++)
            {

                vertices[i] = unitvector * innerRadius;
                vertices[inner + i] = unitvector * outerRadius;

                unitvector = Quaternion.AngleAxis(angle, Vector3.up) * unitvector;
            }

            int[] triangles = new int[resolution * 2 * 3];

            for (int i = 0; i < resolution; ++i)
            {
                //inner loop
                int a0 = i + 0;
                // The modulo closes the ring: with resolution 32, i = 31 joins inner vertex 31 to
                // vertex 0 and outer vertex 63 to vertex 32.
                int b0 = (i + 1) % resolution;
                //outer loop
                int a1 = inner + i + 0;
                int b1 = inner + (i + 1) % resolution;

                triangles[6 * i + 0] = b1;
                triangles[6 * i + 1] = a0;
                triangles[6 * i + 2] = a1;

                triangles[6 * i + 3] = a0;
                triangles[6 * i + 4] = b1;
                triangles[6 * i + 5] = b0;
            }

            // The first UV set maps this mesh's own extent onto 0 to 1, using a top-down x/z
            // projection.
            Vector2[] normalUV = new Vector2[resolution * 2];

            for (int i = 0; i < resolution * 2; ++i)
            {
                Vector3 vertex = vertices[i];
                //X + outerdad and then /2 put the range from -outerdad/2 to outerdad/2 onto 0 - outerrad/2
                //then divide by outer rad to get 0 - 1
                Vector2 newUV = new Vector2(vertex.x, vertex.z);
                newUV = (newUV + new Vector2(outerRadius, outerRadius)) / 2;
                newUV = newUV / outerRadius;
                normalUV[i] = newUV;
            }

            // The second UV set scales by NormalUVSize instead, so all meshes built with the same
            // value share one mapping. With size 10, a vertex at x = 5 gets u = (5 + 10) / 2 / 10
            // = 0.75.
            Vector2[] normalUV2 = new Vector2[resolution * 2];

            for (int i = 0; i < resolution * 2; ++i)
            {
                Vector3 vertex = vertices[i];

                Vector2 newUV = new Vector2(vertex.x, vertex.z);
                newUV = (newUV + new Vector2(NormalUVSize, NormalUVSize)) / 2;
                newUV = (newUV / NormalUVSize);
                normalUV2[i] = newUV;
            }

            Mesh m = new Mesh();
            m.name = "Donut";
            m.vertices = vertices;
            m.triangles = triangles;
            m.uv = normalUV;
            m.uv2 = normalUV2;

            m.RecalculateNormals();
            return m;
        }

        /// <summary>
        /// Builds a filled disc as a fan: vertex 0 is the center and vertices 1 to resolution sit
        /// on the rim. Triangle slot 0 holds the closing triangle and slot i holds (0, i, i+1).
        /// With resolution 4 the slots are (0,4,1), (0,1,2), (0,2,3) and (0,3,4). The center vertex
        /// gets UV 0.5, 0.5 in both sets.
        /// </summary>
        public Mesh createCircleMesh(float outerRadius, int resolution, float NormalUVSize)
        {
            float angle = 360f / resolution;

            Vector3 unitvector = Vector3.forward;
            Vector3[] vertices = new Vector3[resolution + 1];

            vertices[0] = Vector3.zero;

            for (int i = 1; i < resolution + 1; i++)
            {
                //one vertex in the center, rest on outerradius
                vertices[i] = unitvector * outerRadius;

                unitvector = Quaternion.AngleAxis(angle, Vector3.up) * unitvector;
            }

            int[] triangles = new int[resolution * 3];

            for (int i = 1; i < resolution; ++i)
            {
                //inner loop
                int a0 = i + 0;
                int b0 = i + 1;

                triangles[3 * i + 0] = 0;
                triangles[3 * i + 1] = a0;
                triangles[3 * i + 2] = b0;

            }
            //last triple, the only thing we haven't accounted for
            triangles[0] = 0;
            triangles[1] = resolution;
            triangles[2] = 1;

            Vector2[] normalUV = new Vector2[resolution + 1];

            for (int i = 0; i < resolution + 1; ++i)
            {
                Vector3 vertex = vertices[i];
                //X + outerdad and then /2 put the range from -outerdad/2 to outerdad/2 onto 0 - outerrad/2
                //then divide by outer rad to get 0 - 1
                Vector2 newUV = new Vector2(vertex.x, vertex.z);
                newUV = (newUV + new Vector2(outerRadius, outerRadius)) / 2;
                newUV = newUV / outerRadius;
                normalUV[i] = newUV;
            }

            Vector2[] normalUV2 = new Vector2[resolution + 1];

            for (int i = 0; i < resolution + 1; ++i)
            {
                Vector3 vertex = vertices[i];

                Vector2 newUV = new Vector2(vertex.x, vertex.z);
                newUV = (newUV + new Vector2(NormalUVSize, NormalUVSize)) / 2;
                newUV = (newUV / NormalUVSize);
                normalUV2[i] = newUV;
            }

            Mesh m = new Mesh();
            m.name = "Pizza";
            m.vertices = vertices;
            m.triangles = triangles;
            m.uv = normalUV;
            m.uv2 = normalUV2;

            m.RecalculateNormals();
            return m;
        }
        #endregion


    }
}
