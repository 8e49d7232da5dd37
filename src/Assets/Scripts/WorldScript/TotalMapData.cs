/*
 * A serializable pair of map coordinates.
 */
using System;

[Serializable]
public class TotalMapData
{
    public int coordinate_x;
    public int coordinate_z;
}
