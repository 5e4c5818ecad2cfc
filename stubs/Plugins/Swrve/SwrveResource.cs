// Stand-in for the Swrve Unity SDK's SwrveResource: one A/B-test resource, its attributes by name
// ("uid" and "item_class" name it and its class).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Swrve.ResourceManager
{
    public class SwrveResource
    {
        public Dictionary<string, string> Attributes;

        public SwrveResource(Dictionary<string, string> attributes)
        {
            Attributes = attributes;
        }

        public string GetUid()
        {
            string uid;
            TryGetAttribute("uid", null, out uid);
            return uid;
        }

        public string GetResourceClass()
        {
            string resourceClass;
            TryGetAttribute("item_class", null, out resourceClass);
            return resourceClass;
        }

        public bool TryGetAttribute<T>(string attributeName, T defaultValue, out T value)
        {
            string text;
            if (Attributes.TryGetValue(attributeName, out text))
            {
                try
                {
                    value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                    return true;
                }
                catch (FormatException)
                {
                }
                catch (OverflowException)
                {
                }
            }
            value = defaultValue;
            return false;
        }
    }
}
