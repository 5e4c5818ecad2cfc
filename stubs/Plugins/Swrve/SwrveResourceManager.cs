// Stand-in for the Swrve Unity SDK's resource manager: the user's A/B-test resources, by uid.
using System.Collections.Generic;

namespace Swrve.ResourceManager
{
    public class SwrveResourceManager
    {
        public Dictionary<string, SwrveResource> UserResources = new Dictionary<string, SwrveResource>();
    }
}
