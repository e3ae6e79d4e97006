/*
 * Checks RayColl's hit tests against two boxes that the static constructor builds once and that
 * stay in the scene for every test in the class. One is a floor on Stage, and the other is a unit
 * box on FallObj that sits between Down's origin and the floor.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// RayColl's overloads against a floor whose top is at y 0 on the "Stage" layer, and a box on
/// another layer above it.
/// </summary>
public class RayCollTests
{
    static RayCollTests()
    {
        // A default BoxCollider is a unit cube, so the floor centred at y -0.5 and scaled 10 by 1
        // by 10 has its top at y 0 and spans -5 to 5 in x and z.
        GameObject floor = new GameObject("RayFloor");
        floor.AddComponent<BoxCollider>();
        floor.transform.position = new Vector3(0, -0.5f, 0);
        floor.transform.localScale = new Vector3(10, 1, 10);
        floor.layer = LayerMask.NameToLayer("Stage");

        GameObject other = new GameObject("RayOther");
        other.AddComponent<BoxCollider>();
        other.transform.position = new Vector3(1, 3, 1);
        // This unit box centred at y 3 has its top at 3.5, in the path of Down.
        other.layer = LayerMask.NameToLayer("FallObj");
    }

    static readonly Ray Down = new Ray(new Vector3(1, 10, 1), Vector3.down);

    [Fact]
    public void TheNamedLayerIsHitWithItsPointAndNormal()
    {
        // Naming Stage skips the box above the floor, so the hit is the floor's top.
        Assert.True(RayColl.Ray(Down, "Stage", out Vector3 pos, out Vector3 normal));
        Assert.Equal(new Vector3(1, 0, 1), pos);
        Assert.Equal(Vector3.up, normal);

        Assert.True(RayColl.Ray(Down, "FallObj", out pos, out normal));
        Assert.Equal(3.5f, pos.y, 3);
    }

    [Fact]
    public void WithoutALayerTheGroundIsLookedFor()
    {
        // This ray at x 0 and z 0 passes beside the FallObj box, which spans 0.5 to 1.5.
        Assert.True(RayColl.Ray(new Ray(new Vector3(0, 10, 0), Vector3.down), out Vector3 pos, out Vector3 normal));
        Assert.Equal(0f, pos.y, 3);
        Assert.Equal(Vector3.up, normal);
    }

    [Fact]
    public void AMissLeavesZeroAndFalse()
    {
        Assert.False(RayColl.Ray(new Ray(new Vector3(1, 10, 1), Vector3.up), "Stage", out Vector3 pos, out Vector3 normal));
        Assert.Equal(Vector3.zero, pos);
        Assert.Equal(Vector3.zero, normal);
        // Past the reach of 50 units.
        Assert.False(RayColl.Ray(new Ray(new Vector3(1, 60, 1), Vector3.down), "Stage", out pos, out normal));
        // At x 20 the ray passes outside the floor.
        Assert.False(RayColl.RaySphere(new Ray(new Vector3(20, 10, 0), Vector3.down), "Stage", out pos, out normal));
    }

    [Fact]
    public void TheSphereLandsWhereTheRayDoes()
    {
        Assert.True(RayColl.RaySphere(Down, "Stage", out Vector3 pos, out Vector3 normal));
        Assert.True(Mathf.Abs(pos.y) < 0.1f && pos.x == 1 && pos.z == 1);
        Assert.Equal(Vector3.up, normal);
    }
}
