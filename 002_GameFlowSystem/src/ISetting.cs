/*
 * A named setting that returns a list of platform configs of type P.
 */
using System.Collections.Generic;

public interface ISetting<P>
{
    string GetName();
    List<P> GetPlatformConfigList();
}
