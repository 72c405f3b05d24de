// Stand-in for Unity.Mathematics.quaternion: only identity and the implicit conversion to
// UnityEngine.Quaternion that the scripts use; none of the Mathematics library.
namespace Unity.Mathematics
{
    public struct quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static readonly quaternion identity = new quaternion { w = 1f };

        public static implicit operator UnityEngine.Quaternion(quaternion q) =>
            new UnityEngine.Quaternion(q.x, q.y, q.z, q.w);
    }
}
