/*
 * Receives a set of analytics attributes as name-value string pairs.
 */
using System.Collections.Generic;

public interface IAnalyticsAttribute
{
    void LogAttributes(Dictionary<string, string> attributes);
}
