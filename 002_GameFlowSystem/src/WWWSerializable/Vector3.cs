using System;

namespace WWWSerializable
{
    /// <summary>
    /// A vector as it is saved and sent to the server.
    /// </summary>
    [Serializable]
    public class Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3()
        {
        }

        public Vector3(UnityEngine.Vector3 vector)
        {
            x = vector.x;
            y = vector.y;
            z = vector.z;
        }

        public UnityEngine.Vector3 ToUEVector3()
        {
            return new UnityEngine.Vector3(x, y, z);
        }
    }
}
