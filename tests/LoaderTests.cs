/*
 * Loader tests start at the loader screen and check the plane list, spawn points, wind slider and
 * the Start, Clear, Escape and Q controls. Screen lines read "[slot] number. name", followed by
 * <selected> or <highlighted>. "send" commands call a named object's handler, and "set" commands
 * give a control its value.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LoaderTests : GameTest
{
    [Fact]
    public void LoaderListsTheConfigsAndSpawnPointsAtStart()
    {
        string screen = Print();
        // The names are sorted before comparing, so this check does not depend on the order the
        // loader lists them in.
        Assert.Equal(new[] { "boxplane", "carrier", "drone", "trainer" }, PlaneLoader.Instance.planes.OrderBy(p => p));
        Assert.Contains("[1] 1. " + PlaneLoader.Instance.planes[0] + " <selected>", screen);
        Assert.Contains("[4] 4. " + PlaneLoader.Instance.planes[3], screen);
        Assert.Equal(new[] { "high", "low" }, PlaneLoader.Instance.spawnpointList.items);
        Assert.Contains("spawn point: high", screen);
    }

    [Fact]
    public void ListScrollsHighlightsAndSelects()
    {
        ScrollList list = PlaneLoader.Instance.list;
        Run("send Option3 OnHover true");
        Assert.Contains("[3] 3. " + list.optionsText[2] + " <highlighted>", Print());
        Run("send Option3 OnHover false", "send Option3 OnClick", "frames 1");
        Assert.Equal(2, list.currentSelection);
        Assert.Contains(" <selected>", Print().Split('\n').Single(l => l.Contains("[3]")));

        list.SetTexts(new[] { "a", "b", "c", "d", "e", "f" });
        // A scroll of -1 moves the list down by one. Slot 1 then shows text index 1, and clicking
        // it selects "b", shown as "[1] 2. b": the slot's index plus the offset gives the item.
        Run("send Option1 OnScroll -1", "frames 1", "send Option1 OnClick", "frames 1");
        Assert.Equal(1, list.scrollOffset);
        Assert.Equal(1, list.currentSelection);
        Assert.Contains("[1] 2. b <selected>", Print());
    }

    [Fact]
    public void ChosenSpawnPointPlacesThePlane()
    {
        // The low spawn point is index 1, and it starts the trainer between 140 and 150 high,
        // heading 90 degrees.
        Run("set Spawnpoints low", "send Loader OnSpawnpointChanged");
        Assert.Equal(1, PlaneLoader.Instance.selectedSpawnPoint);
        Transform plane = Fly("trainer").transform;
        Assert.InRange(plane.position.y, 140f, 150f);
        Assert.Equal(90f, plane.eulerAngles.y, 0);
    }

    [Fact]
    public void WindSliderSetsTheWindThatBlows()
    {
        // A slider value of 0.5 gives a wind range of 20 to 25, and the screen shows the top of
        // that range. After 300 frames the wind must be faster than 1.
        Run("set WindSlider 0.5", "send Loader OnWindSliderChanged");
        Assert.Equal(20f, Environment.Instance.windMinSpeed);
        Assert.Equal(25f, Environment.Instance.windMaxSpeed);
        Assert.Contains("wind: 25", Print());
        Run("frames 300");
        Assert.True(Environment.Instance.windVelocity.magnitude > 1f);
    }

    [Fact]
    public void StartBuildsTheChosenPlaneAndHidesTheLoader()
    {
        PlaneController plane = Fly("trainer");
        Run("frames 20");
        Assert.Equal("trainer", plane.name);
        Assert.Equal(7, plane.components.Count);
        Assert.Single(plane.powerplants);
        Assert.Single(plane.landingGear);
        Assert.False(PlaneLoader.Instance.rootPanel.gameObject.activeSelf);
        Assert.Same(plane, ((FlyCamera)Object.FindObjectOfType(typeof(FlyCamera))).controller);
        Assert.True(plane.transform.position.y < 500f);
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void ClearRemovesEveryPlane()
    {
        PlaneController plane = Fly("carrier");
        Run("send Clear OnClick");
        Assert.Empty(Atc.controllers);
        // plane == null uses Unity's destroyed-object check. Clear must leave no PlaneComponent in
        // the scene.
        Assert.True(plane == null);
        Assert.Empty(Object.FindObjectsOfType(typeof(PlaneComponent)));
    }

    [Fact]
    public void EscapeAndQToggleTheLoader()
    {
        Fly("trainer");
        Run("frames 1 Escape");
        Assert.True(PlaneLoader.Instance.rootPanel.gameObject.activeSelf);
        Run("frames 1 Q");
        Assert.False(PlaneLoader.Instance.rootPanel.gameObject.activeSelf);
    }
}
