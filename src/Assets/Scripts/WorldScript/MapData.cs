/*
 * One room record filled by JsonUtility; the field names are the JSON keys it reads.
 */
using System;

[Serializable]
public class MapData
{
    public int coordinate_x;
    public int coordinate_z;
    public string item_category;
    public string category_name;
    public string item_name;
    public string item_owner;
    public string item_url;
    public string user_uid;
    public string email;
    /// <summary>
    /// WorldScene.Show reports a room whose pay is -1 as private.
    /// </summary>
    public int pay;
    public string img_url;
    /// <summary>
    /// WorldScene.Show uses index to pick the minimap panel, so it addresses 0..399 there.
    /// </summary>
    public int index;

    public MapData()
    {
    }

    /// <summary>
    /// Sets the names and owner, plus coordinate_x and coordinate_z from x and z.
    /// </summary>
    public MapData(string item_name, string category_name, string item_owner, int x, int y, int z)
    {
        this.item_name = item_name;
        this.category_name = category_name;
        this.item_owner = item_owner;
        coordinate_x = x;
        coordinate_z = z;
    }
}
