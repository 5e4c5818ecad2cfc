/*
 * A platform config that returns its list of settings of type S.
 */
using System.Collections.Generic;

public interface IUnityPlatformConfig<S>
{
    List<S> GetSettingList();
}
