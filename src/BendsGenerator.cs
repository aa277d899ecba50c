/*
 * Builds a Catmull-Rom curve through a list of nodes. Each pair of neighbouring nodes becomes one
 * segment, sampled at evenly spaced parameters, and neighbouring segments emit their shared
 * joining point only once. The public entry point feeds plain Vector3 nodes through an identity
 * conversion.
 */
using UnityEngine;
using System.Collections.Generic;
 
 
public class BendsGenerator
{
    public delegate Vector3 ToVector3<T>(T v); 
    static Vector3 Identity(Vector3 v) 
    {
        return v;
    }

    public static List<Vector3> CalculateCatmullRom(Vector3[] points, int slices)
    {
        return NewCatmullRom(points, Identity, slices);
    }

    static List<Vector3> NewCatmullRom<T>(IList<T> nodes, ToVector3<T> toVector3, int slices)
    {
        List<Vector3> catmullRom = new List<Vector3>();
        if (nodes.Count >= 2)
        {
            int last = nodes.Count - 1;
            for (int current = 0; current < last; ++current)
            {
                // previous and next are clamped to the first and last node, so the end segments
                // reuse their own endpoint as the outer control point; fewer than two nodes give
                // an empty list.
                int previous = (current == 0) ? current : current - 1;
                int start = current;
                int end = (current == last) ? current : current + 1;
                int next = (end == last) ? end : end + 1;
                int steps = slices + 1;
                // Example: three nodes with slices 2 give steps 3; segment 0 emits t = 0, 1/3,
                // 2/3, 1, and segment 1 starts at 1/3 because its t = 0 repeats the previous t =
                // 1, so seven points result.
                int startSlice = (current == 0) ? 0 : 1;
                for (int slice = startSlice; slice <= steps; slice++)
                {
                    catmullRom.Add(
                        CatmullRom(
                            toVector3(nodes[previous]),
                            toVector3(nodes[start]),
                            toVector3(nodes[end ]),
                            toVector3(nodes[next]),
                            slice,
                            steps
                        )
                    );
                }
            }
        }
        return catmullRom;
    }

    static Vector3 CatmullRom(Vector3 previous, Vector3 start, Vector3 end, Vector3 next, float elapsedTime, float duration)
    {
        // Catmull-Rom
        float elapsed2 = elapsedTime / duration;
        // These hold t, t squared and t cubed; at t = 0 only start keeps weight and at t = 1 only
        // end, so each segment passes through its two nodes.
        float elapsed3 = elapsed2 * elapsed2;
        float elapsed4 = elapsed3 * elapsed2;
        return previous * (-0.5f * elapsed4 + 1.0f * elapsed3 - 0.5f * elapsed2) +
                   start * (1.5f * elapsed4 - 2.5f * elapsed3 + 1.0f) +
                   end * (-1.5f * elapsed4 + 2.0f * elapsed3 + 0.5f * elapsed2) +
                   next * (0.5f * elapsed4 - 0.5f * elapsed3);
    }
}
