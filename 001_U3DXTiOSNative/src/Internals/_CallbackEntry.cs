/*
 * Holds one callback record: uuid, owner uuid, helper delegate, callback object, one-time flag.
 */
namespace U3DXT.iOS.Native.Internals
{
    public class _CallbackEntry
    {
        public string _uuid;
        public bool _oneTime;
        public _CallbackCache.HelperDelegate _helper;
        public object _callback;
        public string _ownerUuid;
    }
}
