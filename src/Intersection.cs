/*
 * Road network node whose ground position drops the transform's height; setup lists its
 * connections to neighbouring nodes.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class Intersection: MonoBehaviour
{
    public List<IntersectionSetup> setup;
    public Vector3 position
    {
        get
        {
            Vector3 localPosition = transform.position;
            return new Vector3(localPosition.x, 0f, transform.position.z);
        }
    }
}
