/// <summary>
/// Each value equals the number in its name, so (int)Map_5 is 5.
/// </summary>
public enum MapStatus
{
    Map_20 = 20,

    Map_10 = 10,

    Map_5 = 5,
    
    Map_2 = 2,

    Map_1 = 1
}

/// <summary>
/// Values are zero-based and can index arrays directly.
/// </summary>
public enum MapPosition
{
    Position_1 = 0,

    Position_2 = 1,
    
    Position_3 = 2,
    
    Position_4 = 3,
}
