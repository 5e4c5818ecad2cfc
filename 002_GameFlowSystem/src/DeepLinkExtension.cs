/*
 * Extension helpers for deep-link text. ParseDeepLink splits a path into a command and its
 * parameters. The GetDeepLinkParamsAt overloads read a parameter by index and fall back to an
 * empty string or default(T) rather than throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DeepLinkExtension
{
    public static void ParseDeepLink(this string deepLink, char separator, out string command, out List<string> parameters)
    {
        command = string.Empty;
        parameters = new List<string>();

        if (!String.IsNullOrEmpty(deepLink))
        {
            string[] components = deepLink.Split(separator);
            // Example with '/': " reward_soft_currency / 500 //abc" gives the command
            // "reward_soft_currency" and the parameters ["500", "abc"]. Empty segments are
            // dropped, so later parameters shift down in index.
            command = components.Length > 0 ? components[0].Trim() : null;
            for (int i = 1; i < components.Length; i++)
            {
                components[i] = components[i].Trim();
                if (!string.IsNullOrEmpty(components[i]))
                    parameters.Add(components[i]);
            }
        }
    }

    public static string GetDeepLinkParamsAt(this List<string> actionParams, int index)
    {
        if (actionParams.HasDeepLinkParamsAt(index))
            return actionParams[index];
        return string.Empty;
    }

    public static T GetDeepLinkParamsAt<T>(this List<string> actionParams, int index)
    {
        var val = actionParams.GetDeepLinkParamsAt(index);
        if (String.IsNullOrEmpty(val))
            return default(T);
        
        try
        {
            // Enum types go through ToEnum; every other type uses Convert.ChangeType. Any
            // exception turns into default(T), so "abc" read as int gives 0.
            if (typeof(T).IsEnum)
                return val.ToEnum<T>();
            
            return (T)Convert.ChangeType(val, typeof(T));
        }
        catch (Exception)
        {
            return default(T);
        }
    }

    public static bool HasDeepLinkParamsAt(this List<string> actionParams, int index)
    {
        // Only the upper bound is checked; an index at or past Count counts as absent.
        return index < actionParams.Count;
    }
}
