 /*
  * Holds the scene's graph of intersections and answers navigation queries on it. On Awake it
  * gathers every Intersection object and builds a curve point list for each bend connection not
  * yet numbered, storing it in bends under an id written into the setups at both ends.
  * NextRandomIntersection walks the graph and reports bends through the OnBend callback,
  * GetBendMiddlePoint reads the stored curves, and NearestIntersection and PlayerPosition place a
  * transform on a segment. The queries read intersections and bends, so they depend on Awake
  * having run first.
  */
 using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
 
public class IntersectionsController: SingletonBehaviour<IntersectionsController>
{
    public Intersection[] intersections;
    public bool reverseBendSetup;

    public delegate void OnBend(int bendId, bool start);
    /// <summary>
    /// Keyed by bend id from 1 upward in creation order; each value holds the seven points of a
    /// three-node curve sampled with two slices.
    /// </summary>
    public Dictionary<int, List<Vector3>> bends = new Dictionary<int, List<Vector3>>(); 

    void Awake()
    {
        intersections = FindObjectsOfType(typeof(Intersection)) as Intersection[];
        CreateBends();
    }

    void CreateBends()
    {
        int id = 1;
        foreach (Intersection intersection in intersections)
        {
            foreach (IntersectionSetup setup in intersection.setup)
            {
                // A connection already numbered from the other end is skipped, so each bend is
                // built once, and ids starting at 1 keep 0 meaning unassigned.
                if (setup.bend && setup.bendId == 0)
                {
                    Vector3 originPoint = intersection.position;
                    Vector3 destinationPoint = setup.intersection.position;
                    Vector3 destination = new Vector3((originPoint.x + destinationPoint.x) / 2.0f, 0f, (originPoint.z + destinationPoint.z) / 2.0f); //Middle point
                    // This becomes a corner point that takes x from one end and z from the other;
                    // reverseBendSetup swaps which directions take the destination's x. Example
                    // without reversal: a top connection from (0,0,0) to (10,0,10) gives corner
                    // (10,0,0).
                    Vector3 direction = Vector3.zero;

                    if (reverseBendSetup)
                    {
                        if (setup.direction == IntersectionSetup.IntersectionDirections.left || setup.direction == IntersectionSetup.IntersectionDirections.right)
                        {
                            direction.z = originPoint.z;
                            direction.x = destinationPoint.x;
                        }
                        else
                        {
                            direction.x = originPoint.x;
                            direction.z = destinationPoint.z;
                        }
                    }
                    else
                    {
                        if (setup.direction == IntersectionSetup.IntersectionDirections.top ||
                            setup.direction == IntersectionSetup.IntersectionDirections.bottom)
                        {
                            direction.z = originPoint.z;
                            direction.x = destinationPoint.x;
                        }
                        else
                        {
                            direction.x = originPoint.x;
                            direction.z = destinationPoint.z;
                        }
                    }
                    direction.y = 0.0f;

                    // The curve's middle node lies 7 units from the corner toward the midpoint of
                    // the two ends; in the example above, midpoint (5,0,5), it lands near
                    // (5.05,0,4.95).
                    Ray ray = new Ray(direction, destination - direction);
                    destination = ray.GetPoint(7.0f);

                    // Three nodes with two slices yield seven points, and index 3 is exactly the
                    // middle node.
                    bends.Add(id, BendsGenerator.CalculateCatmullRom(new Vector3[] { originPoint, destination, destinationPoint }, 2));

                    setup.bendId = id;
                    // Only the side that built the bend is marked as start; the neighbour's
                    // matching setup gets the same id, and its bendStart is not changed.
                    setup.bendStart = true;

                    // First throws if the neighbour has no setup leading back to this
                    // intersection.
                    setup.intersection.setup.Where(i => i.intersection == intersection).First().bendId = id;

                    id++;

                }
            }
        }
    }

    public Intersection NearestIntersection(Vector3 from)
    {
        Intersection nearest = null;
        // Linear scan with a strict comparison, so on equal distances the earlier intersection
        // wins and an empty array returns null; from keeps its height while each position is at
        // height 0.
        float dist = Mathf.Infinity;
        for (int i = 0; i < intersections.Length; i++)
        {
            float distance = Vector3.Distance(from, intersections[i].position);
            if (distance < dist)
            {
                nearest = intersections[i];
                dist = distance;
            }
        }
        return nearest;
    }

    public Vector3? GetBendMiddlePoint(List<IntersectionSetup> from, Intersection to)
    {
        // Returns the middle of the first bend connection in the list that leads to 'to', which
        // for the seven-point curves is the curve's middle node; null means no such bend.
        foreach (IntersectionSetup i in from)
        {
            if (i.intersection == to)
            {
                if (i.bend)
                {
                    List<Vector3> points = bends[i.bendId];
                    return points[points.Count / 2];
                }
            }
        }
        return null;
    }

    public Intersection NextRandomIntersection(Intersection from, Intersection current, OnBend OnBend)
    {
        Intersection[] nextIntersections;

        if (from != null)
        {
            // The direction of the setup leading back to from is the way we arrived; if none
            // matches, FirstOrDefault yields the enum's first value, top.
            IntersectionSetup.IntersectionDirections arrivalDirection = current.setup.Where(i => i.intersection == from).Select(i => i.direction).FirstOrDefault();
            // Candidates exclude turning back and neighbours that are missing or inactive in the
            // hierarchy; Random.Range then picks each one with equal chance.
            nextIntersections = current.setup.Where(i => i.direction != arrivalDirection && i.intersection != null && i.intersection.gameObject.activeInHierarchy).Select(i => i.intersection).ToArray();
        }
        else
        {
            nextIntersections = current.setup.Where(i => i.intersection != null && i.intersection.gameObject.activeInHierarchy).Select(i => i.intersection).ToArray();
        }

        Intersection nextIntersection = nextIntersections[UnityEngine.Random.Range(0, nextIntersections.Length)];
        IntersectionSetup intersectionSetup = null;

        // The next intersection's setup pointing back at current holds the bend data for this hop.
        foreach (IntersectionSetup i in nextIntersection.setup)
        {
            if (i.intersection == current)
            {
                intersectionSetup = i;
                break;
            }
        }

        if (intersectionSetup == null)
        {
            Debug.LogWarning("Wrong setup:  from: " + current.transform.name + " to: " + nextIntersection.transform.name);
        }

        // bendStart is true when the bend was built from nextIntersection's side, so its stored
        // points run from nextIntersection toward current.
        if (intersectionSetup != null && intersectionSetup.bend)
        {
            OnBend(intersectionSetup.bendId, intersectionSetup.bendStart);
        }

        return nextIntersection;
    }

    /// <summary>
    /// Returns the two intersections bounding the player's segment in travel order.
    /// </summary>
    public List<Intersection> PlayerPosition(Transform playerPosition)
    {
        Intersection nearest = NearestIntersection(playerPosition.position);

        // Vector3.Angle is unsigned, from 0 to 180, so the three ranges below cover every value
        // and the list always gets two entries unless a First call throws.
        float playerDirection = Vector3.Angle(nearest.transform.forward, playerPosition.forward);
        // True when the nearest intersection lies within 90 degrees ahead of the player; then
        // nearest comes first, otherwise the neighbour comes first and nearest second.
        bool directionCondition1 = (Vector3.Angle(playerPosition.forward, nearest.transform.position - playerPosition.position)) <= 90.0f;

        List<Intersection> points = new List<Intersection>(2);

        // Facing along nearest's forward axis maps to its right and left connections; facing
        // sideways maps to bottom and top, chosen by whether the player faces toward nearest's
        // right axis.
        if (playerDirection < 45f && playerDirection > -45f)    //Forward
        {
            if (directionCondition1)
            {
                points.Add(nearest);
                points.Add(nearest.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.right).Select(a => a.intersection).First());
            }
            else
            {
                points.Add(nearest.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.left).Select(a => a.intersection).First());
                points.Add(nearest);
            }
        }
        else if (playerDirection >= 45f && playerDirection < 135f)    //Lateral
        {
            bool lateral = (Vector3.Angle(playerPosition.forward, nearest.transform.right)) <= 90.0f;
            if (lateral)    //Move to quadrant 1 or 3
            {
                if (directionCondition1)
                {
                    points.Add(nearest);
                    points.Add(nearest.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.bottom).Select(a => a.intersection).First());
                }
                else
                {
                    points.Add(nearest.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.top).Select(a => a.intersection).First());
                    points.Add(nearest);
                }
            }
            else //Move to quadrant 2 or 4
            {
                if (directionCondition1)
                {
                    points.Add(nearest);
                    points.Add(nearest.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.top).Select(a => a.intersection).First());
                }
                else
                {
                    points.Add(nearest.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.bottom).Select(a => a.intersection).First());
                    points.Add(nearest);
                }
            }
        }
        //Backwards
        else if (playerDirection >= 135f && playerDirection <= 180f)
        {
            if (directionCondition1)
            {
                points.Add(nearest);
                points.Add(nearest.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.left).Select(a => a.intersection).First());
            }
            else
            {
                points.Add(nearest.setup.Where(a => a.direction == IntersectionSetup.IntersectionDirections.right).Select(a => a.intersection).First());
                points.Add(nearest);
            }
        }

        return points;
    }

    private void OnDrawGizmos()
    {
        if (bends.Count > 0)
        {
            Gizmos.color = Color.green;
            // Relies on the keys running from 1 to Count, as CreateBends assigns them.
            for(int i = 1; i <= bends.Count; i++)
            {
                foreach(Vector3 point in bends[i])
                {
                    Gizmos.DrawWireSphere(point, 0.5f);
                }
            }
        }
    }
}
