// Stand-in for an outside interpolation script that the camera uses (not the original): a small
// replacement written from its callers, CameraEngine.ZoomOnItem and ZoomDefault. It compiles into
// the game assembly, as a script of the project would.
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
    public enum EaseType { EaseInOutCubic }

    /// <summary>Maps the elapsed fraction of a move (0 to 1) to the eased fraction.</summary>
    public delegate float Function(float fraction);

    public static Function Ease(EaseType type)
    {
        return t => t < 0.5f ? 4 * t * t * t : 1 - (-2 * t + 2) * (-2 * t + 2) * (-2 * t + 2) / 2;
    }

    /// <summary>
    /// One point a step: each step adds Time.deltaTime to the elapsed time and yields the point of
    /// the Bezier curve over all the nodes at the eased fraction; after the duration it yields the
    /// last node and ends.
    /// </summary>
    public static IEnumerable<Vector3> NewBezier(Function ease, Vector3[] nodes, float duration)
    {
        float elapsed = 0;
        while (true)
        {
            elapsed += Time.deltaTime;
            if (elapsed >= duration) break;
            yield return Bezier(nodes, ease(elapsed / duration));
        }
        yield return nodes[nodes.Length - 1];
    }

    static Vector3 Bezier(Vector3[] nodes, float t)
    {
        Vector3[] points = (Vector3[])nodes.Clone();
        for (int level = points.Length - 1; level > 0; level--)
            for (int i = 0; i < level; i++)
                points[i] = points[i] + (points[i + 1] - points[i]) * t;
        return points[0];
    }
}
