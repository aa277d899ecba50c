/*
 * Serializable record of one connection: its direction, the neighbour it leads to, and bend data,
 * where bendId 0 means unassigned.
 */
using System;
using UnityEngine;
 
[Serializable]
public class IntersectionSetup
{
    public enum IntersectionDirections
    {
        top, left, right, bottom
    }
    public IntersectionDirections direction;
    public Intersection intersection;
    public bool bend;
    public int bendId;
    public bool bendStart;
}
