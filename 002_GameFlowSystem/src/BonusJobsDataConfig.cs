/*
 * Exposes the bonus job list of the BonusJobsConfig asset in Config.
 */
using System.Collections.Generic;

public class BonusJobsDataConfig : ConfigPattern<BonusJobsDataConfig, BonusJobsConfig>
{
    public List<BonusJobInfo> BonusJobInfoList
    {
        get { return Config.BonusJobInfoList; }
    }
}
