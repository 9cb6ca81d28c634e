using UnityEngine;

public static class Utility
{
    /// <summary>
    /// The rotation matrix of the quaternion, as the rotation part of a TRS matrix; row 3 and
    /// column 3 are those of the identity.
    /// </summary>
    public static Matrix4x4 RotationQuarternion(Quaternion q)
    {
        return Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
    }
}
