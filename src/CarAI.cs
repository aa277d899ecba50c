/*
 * Drives a traffic car through intersections taken from IntersectionsController. When
 * NextRandomIntersection calls back OnBend, the car follows that bend's spline points instead.
 * Update picks the target, the speed and a smoothed heading, and FixedUpdate applies them to the
 * Rigidbody. Trigger callbacks set carAhead and playerAhead, which slow the car toward a stop.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarAI : MonoBehaviour
{
	Intersection lastIntersection;
	Intersection currentIntersection;

	bool followingSpline;
	int splineIdx = 0;

	Vector3 lastPosition;
	Vector3 targetPosition;
	Vector3 offset;

	Vector3 targetVelocity;
	Quaternion targetRotation;

	public float stoppingDistance = 1.5f;
	public float speed = 20f;
	public float currentSpeed;

	List<Vector3> spline = new List<Vector3>();
	Vector3 targetPos;

	bool carAhead = false;
	float waitingTimer = 0;

	bool playerAhead = false;

	public bool iHaveToWait = false;

	Vector3 alignementOffset = Vector3.zero;

	Vector3 distanceVec = Vector3.zero;

	void Start ()
	{
		lastIntersection = SingletonBehaviour<IntersectionsController>.instance.NearestIntersection (transform.position);
		targetPosition = lastIntersection.position;
		// OnBend is passed as a callback. If it runs, followingSpline is set and targetPosition
		// already holds the first spline point, which is why the next check exists.
		currentIntersection = SingletonBehaviour<IntersectionsController>.instance.NextRandomIntersection (null, lastIntersection, OnBend);

		CalculateOffest ();

		if (!followingSpline)
			targetPosition = currentIntersection.position;

		currentSpeed = speed;

	}

	// Update is called once per frame
	void Update ()
	{
		UpdateNormalFollow();
	}

	void UpdateNormalFollow() {
		// The loop repeats the branch when a new intersection starts a spline, so the spline
		// target is used in the same frame. Every other path reaches the break.
		while (true) {
			if (!followingSpline) {

				if (Vector3.Distance (transform.position, currentIntersection.position + offset) <= stoppingDistance) {
					NewTartgetIntersection ();

					if (followingSpline)
						continue;

					targetPosition = currentIntersection.position;
				}
					
				// The cross product is vertical; its sign against transform.up tells which side of
				// the line the car is on, and crossed by the line's direction it gives the level push
				// from the car back to the line. Both pushes below are towards the car's own side.
				distanceVec = DistanceFromLine (lastIntersection.position, currentIntersection.position, transform.position);
				Vector3 toLine = Vector3.Cross ((currentIntersection.position - lastIntersection.position).normalized, distanceVec);
				Debug.DrawLine (lastIntersection.position + Vector3.up , currentIntersection.position + Vector3.up , Color.black);
				if (Vector3.Dot (distanceVec, transform.up) < 0) {
					// The vector is right
					alignementOffset = toLine;
				} else if (distanceVec.magnitude <= 1) {
					// If the vector is close to the line, on the car's own side: away from the line
					alignementOffset = -toLine;
				} else {
					// No correction once the car is more than 1 unit from the line on this side.
					alignementOffset = Vector3.zero;
				}

			}else{
				alignementOffset = Vector3.zero;
				distanceVec = Vector3.zero;


				if (Vector3.Distance (transform.position, targetPosition + offset) <= stoppingDistance) {
					splineIdx++;

					// With 3 points, reaching index 2 makes splineIdx 3, which equals Count, so
					// the spline ends.
					if (splineIdx == spline.Count) {
						followingSpline = false;
						NewTartgetIntersection ();

						if (followingSpline)
							continue;

						targetPosition = currentIntersection.position;
					} else {
						// lastPosition keeps the current segment's start so CalculateOffest can
						// use its direction.
						lastPosition = targetPosition;
						targetPosition = spline [splineIdx];
					}

				}
					
			}
			break;
		}

		// Waiting behind a car times out after 4 seconds unless iHaveToWait is set. OnTriggerStay
		// only re-sets carAhead while waitingTimer is under 4, so the flag stays cleared.
		if (carAhead && !iHaveToWait) {
			waitingTimer += Time.deltaTime;
			if (waitingTimer > 4) 
				carAhead = false;
		}

		if (carAhead || playerAhead) {
			// At 60 fps the factor is 0.2, so the speed loses a fifth of its value each frame.
			currentSpeed = Mathf.Lerp (currentSpeed, 0, Time.deltaTime * 12);
		} else {
			// Within 9 units of the offset intersection target, the car eases toward half speed.
			if (Vector3.Distance (transform.position, currentIntersection.position + offset) < 9f) {
				currentSpeed = Mathf.Lerp (currentSpeed, speed * 0.5f, Time.deltaTime * 2);
			} else {
				currentSpeed = Mathf.Lerp (currentSpeed, speed, Time.deltaTime);
			}
		}

		// Recomputed here because the targets may have changed this frame.
		CalculateOffest ();
		// Slerp at 3 per second smooths heading changes toward a unit heading, so the car moves at
		// up to currentSpeed; y is zeroed so cars stay flat.
		targetVelocity = Vector3.Slerp (targetVelocity, ((targetPosition - transform.position + offset).normalized + alignementOffset).normalized, Time.deltaTime * 3f);
		targetVelocity.y = 0;

		targetRotation = Quaternion.LookRotation (targetVelocity);

	}

	/// <summary>
	/// The cross product's length is the perpendicular distance to the line. For start (0,0,0), end
	/// (0,0,10) and position (2,0,5), it gives (0,2,0).
	/// </summary>
	Vector3 DistanceFromLine(Vector3 startPoint, Vector3 endPoint, Vector3 myPosition) {
		Vector3 directionV = endPoint - startPoint;
		Vector3 pointV = myPosition - startPoint;
		Vector3 norm = directionV.normalized;

		return Vector3.Cross (norm, pointV);
	}


	/// <summary>
	/// Here Time.deltaTime is the fixed step. The height is pinned to 0.2.
	/// </summary>
	void FixedUpdate() {
		GetComponent<Rigidbody> ().MoveRotation (Quaternion.Slerp (GetComponent<Rigidbody> ().rotation, targetRotation, Time.deltaTime * 8f));
		targetPos = GetComponent<Rigidbody> ().position + targetVelocity * currentSpeed * Time.deltaTime;
		targetPos.y = 0.2f;
		GetComponent<Rigidbody> ().MovePosition (targetPos);
	}

	void NewTartgetIntersection ()
	{
		// The current intersection is saved first because NextRandomIntersection takes the old
		// pair; afterwards it becomes lastIntersection.
		Intersection newLastIntersection = currentIntersection;

		currentIntersection = SingletonBehaviour<IntersectionsController>.instance.NextRandomIntersection (lastIntersection, currentIntersection, OnBend);

		lastIntersection = newLastIntersection;
	}

	void CalculateOffest ()
	{
		if (followingSpline) {
			// Cross(up, segment) points to the right of travel, so spline targets sit 2 units to
			// that side.
			offset = Vector3.Cross (Vector3.up, (targetPosition - lastPosition)).normalized * 2f;
		} else {
			// Sums a unit step right of travel and a unit step back toward lastIntersection, times
			// 2, so the car stops short and off-centre.
			offset = (Vector3.Cross (lastIntersection.transform.up, currentIntersection.position - lastIntersection.position).normalized
			+ (lastIntersection.position - currentIntersection.position).normalized) * 2f;
		}
	}

	void OnBend (int bendId, bool start)
	{
		// The list is copied so Reverse leaves the shared bend untouched.
		spline = new List<Vector3> (SingletonBehaviour<IntersectionsController>.instance.bends [bendId]);

		if (start)
			spline.Reverse ();

		followingSpline = true;
		lastPosition = targetPosition;
		targetPosition = spline [0];
		splineIdx = 0;
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "TrafficCar"){
			carAhead = true;
			waitingTimer = 0;

			// Copies the other car's iHaveToWait, so waiting passes down a queue.
			iHaveToWait = other.GetComponent<CarAI> ().iHaveToWait;
		}

		// Layer 18 objects set playerAhead and force waiting.
		if (other.gameObject.layer == 18) {
			playerAhead = true;
			iHaveToWait = true;
		}
	}
	
	void OnTriggerStay (Collider other)
	{
		if (other.tag == "TrafficCar" && waitingTimer < 4) {
			carAhead = true;
		}

		if (other.gameObject.layer == 18) {
			playerAhead = true;
		}
	}
	
	void OnTriggerExit (Collider other)
	{if (other.tag == "TrafficCar") {
			carAhead = false;
			iHaveToWait = false;
		}

		if (other.gameObject.layer == 18) {
			playerAhead = false;
			iHaveToWait = false;
		}
	}

    void OnDrawGizmos() {
        if (currentIntersection != null) {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, targetPosition + offset);
            Gizmos.DrawSphere(targetPosition + offset, 1);
        }
    }
}
