using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrafficTests : GameTest
{
	Intersection[] x;
	static IntersectionsController Roads { get { return IntersectionsController.instance; } }

	void Traffic()
	{
		Start();
		Game.UnlockAllLevels();
		Run("tap Car 0", "tap Level 02", "frames 5");
		x = "ABCD".Select(c => Get<Intersection>("Intersection " + c)).ToArray();
	}

	[Fact]
	public void TrafficCarsDriveThroughTheBendSlowDownAndWaitForThePlayer()
	{
		Traffic();
		CarAI first = Get<CarAI>("Traffic car 1"), second = Get<CarAI>("Traffic car 2");
		Transform wheel = first.transform.Find("Wheel"), player = VehicleManager.instance.currentVehicle.transform;
		Quaternion turned = wheel.localRotation;
		Run("frames 10");
		player.position = first.transform.position + first.transform.forward * 6;
		Run("frames 30");
		Assert.True(first.currentSpeed < 1);
		Assert.InRange(second.currentSpeed, 12, 17);
		player.position = Vector3.zero;
		Run("frames 30");
		Assert.True(first.currentSpeed > 5);
		Assert.NotEqual(turned, wheel.localRotation);
		float nearBend = float.MaxValue;
		for(int i = 0; i < 60; i++)
		{
			Run("frames 10");
			nearBend = Mathf.Min(nearBend, Vector3.Distance(Roads.bends[1][3], second.transform.position));
			Assert.Equal(0.2f, second.transform.position.y, 3);
		}
		Assert.True(nearBend < 3, "bend missed by " + nearBend);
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
		player.position = new Vector3(-60, 0, 70);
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
