/*
 * Scene tests check objects placed in the scene. The tower's moving beam must turn down near its
 * top after 549 frames. DynaCube must take a mass from its list and the material at the same
 * index, and the trail must sit on the beam.
 */
using System;
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void TowerBeamTurnsBackAtItsTop()
    {
        var tower = Host.Find("Tower").GetComponent<Tower>();
        Run("frames 549");
        Assert.Equal(-1, tower.movingBeamDir);
        Assert.InRange(tower.movingBeam.transform.localPosition.y, 89f, 91f);
    }

    [Fact]
    public void DynaCubeTakesOneMassAndItsMaterial()
    {
        var cube = Host.Find("DynaCube").GetComponent<DynaCube>();
        int index = Array.IndexOf(cube.masses, cube.rigidbody.mass);
        Assert.True(index >= 0);
        Assert.Same(cube.materials[index], cube.renderer.material);
    }

    [Fact]
    public void TrailFollowsTheBeam()
    {
        Run("frames 10");
        Transform beam = Host.Find("Beam").transform;
        Assert.Equal(beam.position, Host.Find("Trail").transform.position);
        Assert.Contains("trail: " + beam.position, Print());
    }
}
