/// <summary>
/// Pairs a ground type with an optional detail. DefaultValue gives Unknown with None. ToString
/// prints only the type when the detail is None; otherwise it prints the type followed by the
/// detail in parentheses, for example "Unknown(X)" for detail X.
/// </summary>
public struct GroundTypeInfo
{
    public TerrainManager.GroundType groundType;
    public TerrainManager.GroundDetail groundDetail;

    public static GroundTypeInfo DefaultValue
    {
        get
        {
            return new GroundTypeInfo()
            {
                groundType = TerrainManager.GroundType.Unknown,
                groundDetail = TerrainManager.GroundDetail.None
            };
        }
    }

    public override string ToString()
    {
        if (groundDetail == TerrainManager.GroundDetail.None)
        {
            return groundType.ToString();
        }
        else
        {
            return string.Format("{0}({1})", groundType.ToString(), groundDetail.ToString());
        }
    }
}
