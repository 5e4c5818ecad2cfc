/// <summary>
/// Layer numbers compared with GameObject.layer: 5 is Unity's UI layer, 8 its first user layer.
/// </summary>
public static class GameConst
{
    public const int kGameUILayerMask = 5;
    public const int kFloorLayerMask = 8;
}
