using UnityEngine;

/// <summary>
/// Tracks an unsnapped position that accumulates translations and exposes it rounded to the nearest
/// cell of a cubic grid.
/// </summary>
public class GridSnap
{
    public Vector3 unsnappedPosition { get; protected set; }
    public Vector3 snappedPosition { get; protected set; }
    public Vector3 gridOrigin;

    private float gridSize;
    private float halfSize;
    public GridSnap(float gridSize, Vector3 gridOrigin = new Vector3())
    {
        this.gridSize = Mathf.Abs(gridSize); //this algorithm doesn't work with negative sizes, so we force positive
        this.halfSize = this.gridSize / 2;
        this.gridOrigin = gridOrigin;
        unsnappedPosition = gridOrigin;
        UpdateSnappedPos();
    }
    //returns the snapped position of the given point
    public Vector3 SetInitialPosition(Vector3 initialPos)
    {
        unsnappedPosition = initialPos;
        UpdateSnappedPos();
        return snappedPosition;
    }
    //returns the snapped position of the translated point
    public Vector3 TranslatePosition(Vector3 translation)
    {
        // Translations add to the unsnapped position, so small drags accumulate until they cross a
        // cell boundary instead of being lost to rounding.
        unsnappedPosition += translation;
        UpdateSnappedPos();
        return snappedPosition;
    }
    private void UpdateSnappedPos()
    {
        int x, y, z;
        GetCellCoordinates(unsnappedPosition, out x, out y, out z);
        snappedPosition = GetCellPosition(x, y, z);
    }
    // Gets the cell coordinates of the point relative to the origin of the gridOrigin
    private void GetCellCoordinates(Vector3 unsnappedPosition, out int x, out int y, out int z)
    {
        Vector3 v = unsnappedPosition;
        v -= gridOrigin;
        // Adding half a cell before flooring rounds to the nearest cell: with size 0.2, an offset
        // of 0.29 gives floor(0.39/0.2) = 1, snapping to 0.2.
        x = Mathf.FloorToInt((v.x + halfSize) / gridSize);
        y = Mathf.FloorToInt((v.y + halfSize) / gridSize);
        z = Mathf.FloorToInt((v.z + halfSize) / gridSize);
    }
    private Vector3 GetCellPosition(int x, int y, int z)
    {
        return new Vector3
        {
            x = gridOrigin.x + (gridSize * x),
            y = gridOrigin.y + (gridSize * y),
            z = gridOrigin.z + (gridSize * z)
        };
    }
}
