using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrafficTests : GameTest
{
	Intersection[] x;
	static IntersectionsController Roads { get { return IntersectionsController.instance; } }

	void Traffic(int wait = 0)
	{
		Start();
		Game.UnlockAllLevels();
		Run("tap Car 0", "frames " + wait, "tap Level 02", "frames 5");
		x = "ABCD".Select(c => Get<Intersection>("Intersection " + c)).ToArray();
	}

	// The way on the ground from the nearest road, a straight link or (with bends) a bend's curve,
	// to the point.
	Vector3 OffRoad(Vector3 p, bool bends = true)
	{
		var roads = x.SelectMany(i => i.setup.Where(s => !s.bend).Select(s => new[] { i.position, s.intersection.position }))
			.Concat(Roads.bends.Values.Where(b => bends).SelectMany(b => b.Skip(1).Select((q, i) => new[] { b[i], q })));
		return roads.Select(r => {
			Vector3 along = r[1] - r[0], off = p - r[0] - along * Mathf.Clamp01(Vector3.Dot(p - r[0], along) / along.sqrMagnitude);
			off.y = 0;
			return off;
		}).OrderBy(off => off.magnitude).First();
	}

	[Fact]
	public void TrafficCarsWaitForThePlayerAndTheCarBehindWaitsToo()
	{
		// Both cars go round the loop the same way, the second one behind the first.
		Traffic(2);
		CarAI first = Get<CarAI>("Traffic car 1"), second = Get<CarAI>("Traffic car 2");
		Transform wheel = first.transform.Find("Wheel"), player = VehicleManager.instance.currentVehicle.transform;
		Quaternion turned = wheel.localRotation;
		Run("frames 10");
		player.position = first.transform.position + first.transform.forward * 6;
		Run("frames 600");
		Assert.True(first.currentSpeed < 1 && second.currentSpeed < 1);
		Assert.InRange(Vector3.Distance(first.transform.position, second.transform.position), 5, 10);
		player.position = Vector3.zero;
		Run("frames 30");
		Assert.True(first.currentSpeed > 5);
		Assert.NotEqual(turned, wheel.localRotation);
	}

	// Waits 0 and 7 send the cars round the loop in opposite directions, 1 and 2 the same way; each
	// car goes each way in two of them.
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(7)]
	public void TrafficCarsKeepToTheirLanesAtUpToSpeedAndGoRoundThroughTheBend(int wait)
	{
		Traffic(wait);
		CarAI[] cars = { Get<CarAI>("Traffic car 1"), Get<CarAI>("Traffic car 2") };
		Vector3[] marks = x.Select(i => i.position).Concat(new[] { Roads.bends[1][3] }).ToArray();
		var nearest = cars.Select(c => marks.Select(m => float.MaxValue).ToArray()).ToArray();
		for(int i = 0; i < 120; i++)
		{
			Vector3[] before = cars.Select(c => c.transform.position).ToArray();
			Run("frames 10");
			for(int k = 0; k < 2; k++)
			{
				Vector3 p = cars[k].transform.position;
				Assert.True(OffRoad(p).magnitude < 6, cars[k].name + " off the road at " + p);
				// On the straights, away from the intersections, each car keeps right of the road's middle.
				Vector3 off = OffRoad(p, false);
				if(off.magnitude < 6 && x.All(n => Vector3.Distance(n.position, p) > 15))
					Assert.True(Vector3.Dot(off, Vector3.Cross(Vector3.up, cars[k].transform.forward)) > 0.5f, cars[k].name + " not in its lane at " + p);
				Assert.True(Vector3.Distance(before[k], p) < cars[k].speed * 0.37f, cars[k].name + " too fast at " + p);
				Assert.Equal(0.2f, p.y, 3);
				// Each car starts at full speed on an intersection; from there on it slows near them.
				if(i > 0 && x.Any(n => Vector3.Distance(n.position, p) < 5))
					Assert.True(cars[k].currentSpeed < cars[k].speed * 0.9f, cars[k].name + " not slowed at " + p);
				for(int m = 0; m < marks.Length; m++)
					nearest[k][m] = Mathf.Min(nearest[k][m], Vector3.Distance(marks[m], p));
			}
		}
		foreach(float[] car in nearest)
			Assert.All(car, d => Assert.True(d < 5, "missed a mark by " + d));
	}

	[Fact]
	public void ACarStartingIntoTheBendTakesItsLaneAtOnce()
	{
		// Car 2 starts on C into the bend to B, which leaves C eastwards: its lane is south of C.
		Traffic(1);
		Transform car = Find("Traffic car 2").transform;
		for(int i = 0; i < 15; i++)
		{
			Run("frames 2");
			Assert.True(car.position.z < 80, "left C northwards to " + car.position);
		}
	}

	[Fact]
	public void CreateBendsBuildsTheBendBetweenBAndCOnce()
	{
		Traffic();
		IntersectionSetup bc = x[1].setup.Single(s => s.intersection == x[2]), cb = x[2].setup.Single(s => s.intersection == x[1]);
		Assert.Equal(new[] { 1 }, Roads.bends.Keys);
		Assert.Equal(1, bc.bendId);
		Assert.Equal(1, cb.bendId);
		Assert.NotEqual(bc.bendStart, cb.bendStart);
		Near((bc.bendStart ? x[1] : x[2]).position, Roads.bends[1][0]);
		Near((bc.bendStart ? x[2] : x[1]).position, Roads.bends[1][6]);
		Near(Roads.bends[1][3], Roads.GetBendMiddlePoint(x[1].setup, x[2]).Value);
		Assert.Null(Roads.GetBendMiddlePoint(x[0].setup, x[1]));
	}

	[Fact]
	public void NextRandomIntersectionGoesOnAndReportsTheBendInTravelOrder()
	{
		Traffic();
		for(int i = 0; i < 20; i++)
		{
			Assert.Equal(x[2], Next(x[0], x[1], x[1]));
			Assert.Equal(x[1], Next(x[3], x[2], x[2]));
			Assert.Equal(x[1], Next(x[3], x[0], null));
		}
		Assert.Equal(new[] { x[0], x[2] }, Enumerable.Range(0, 20).Select(i => Roads.NextRandomIntersection(null, x[1], (id, reversed) => {})).Distinct().OrderBy(n => n.name));
	}

	// The next intersection; a bend reported on the way must run from bendFrom, else none be reported.
	Intersection Next(Intersection back, Intersection at, Intersection bendFrom)
	{
		Vector3? start = null;
		Intersection next = Roads.NextRandomIntersection(back, at, (id, reversed) => {
			List<Vector3> points = new List<Vector3>(Roads.bends[id]);
			if(reversed)
				points.Reverse();
			start = points[0];
		});
		Assert.Equal(bendFrom == null, start == null);
		if(start != null)
			Near(bendFrom.position, start.Value);
		return next;
	}

	[Fact]
	public void NearestIntersectionAndThePlayersSegment()
	{
		Traffic();
		Assert.Equal(x[1], Roads.NearestIntersection(new Vector3(-25, 0, 30)));
		Transform player = VehicleManager.instance.currentVehicle.transform;
		player.position = new Vector3(-45, 0, 20);
		player.rotation = Quaternion.Euler(0, 90, 0);
		Assert.Equal(new[] { x[1], x[0] }, Roads.PlayerPosition(player));
		player.position = new Vector3(-110, 0, 70);
		player.rotation = Quaternion.identity;
		Assert.Equal(new[] { x[3], x[0] }, Roads.PlayerPosition(player));
	}

	[Fact]
	public void CatmullRomRunsThroughItsThreePoints()
	{
		Vector3 a = new Vector3(0, 0, 0), b = new Vector3(5, 0, 10), c = new Vector3(20, 0, 10);
		List<Vector3> curve = BendsGenerator.CalculateCatmullRom(new[] { a, b, c }, 2);
		Assert.Equal(7, curve.Count);
		Near(a, curve[0]);
		Near(b, curve[3]);
		Near(c, curve[6]);
	}
}
