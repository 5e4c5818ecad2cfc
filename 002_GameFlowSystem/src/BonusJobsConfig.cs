using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset listing the bonus jobs, the tutorial ones first.
/// </summary>
public class BonusJobsConfig : ScriptableObject
{
    public int FtueJobCount;
    public List<BonusJobInfo> BonusJobInfoList = new List<BonusJobInfo>();
}
