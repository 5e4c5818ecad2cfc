/// <summary>
/// Layer numbers compared with GameObject.layer: 5 is Unity's UI layer, 8 its first user layer.
/// </summary>
public static class GameConst
{
    public const int kGameUILayer = 5;
    public const int kFloorLayer = 8;

    /// <summary>
    /// The ball's fall, in m/s².
    /// </summary>
    public const float kGravity = 9.81f;
}
