/*
 * Flight tests fly a named plane config through the GameTest helpers and check what held keys, pad
 * values and mouse clicks do to it. Each test calls Fly first, then passes Run command strings
 * such as "frames 10 W", which advance frames with the listed keys held. It then reads controller
 * fields, transforms, the static Atc lists or the screen text from Print. Commands run in order,
 * so an idle "frames 1" between two presses of one key is what lets the second count as a new
 * press.
 */
using System;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FlightTests : GameTest
{
    [Fact]
    public void ThrottleDrivesTheEngineAndReverseTakesASecondPress()
    {
        PlaneController plane = Fly("trainer");
        // Ten frames of W give 0.1, so each held frame adds 0.01 to the throttle.
        Run("frames 10 W");
        Assert.Equal(0.1f, plane.currentThrottle, 3);
        Assert.True(plane.powerplants[0].power.z > 0f);
        Run("frames 20 S");
        Assert.Equal(0f, plane.currentThrottle);
        // S only brings the throttle down to 0. After an idle frame, a fresh S press goes on into
        // reverse, reaching -0.1 in ten frames, and the throttle is then printed in red.
        Run("frames 1", "frames 10 S", "frames 1");
        Assert.Equal(-0.1f, plane.currentThrottle, 3);
        Assert.True(plane.powerplants[0].power.z < 0f);
        Assert.Contains("throttle 0.10 red", Print());
    }

    [Fact]
    public void StickAndRudderKeysDeflectTheirSurfaces()
    {
        PlaneController plane = Fly("trainer");
        Run("frames 10 UpArrow LeftArrow Comma");
        // Each key gives a 4 degree deflection. localEulerAngles reads back in the range 0 to 360,
        // so -4 shows as 356.
        Assert.Equal(356f, plane.tailElevator[0].transform.localEulerAngles.x, 1);
        Assert.Equal(4f, plane.leftAileron[0].transform.localEulerAngles.x, 1);
        Assert.Equal(356f, plane.rightAileron[0].transform.localEulerAngles.x, 1);
        Assert.Equal(4f, plane.rudder[0].transform.localEulerAngles.x, 1);
        Run("frames 2");
        Assert.Equal(4f, plane.currentPitch, 3);
        Assert.Equal(2.4f, plane.currentRoll, 3);
        Assert.Equal(2.4f, plane.currentYaw, 3);
    }

    [Fact]
    public void SpaceBrakesTheWheels()
    {
        PlaneController plane = Fly("trainer");
        // Brake torque is 2000 only on a frame with Space held and drops to 0 on the next idle
        // frame.
        Run("frames 1 Space");
        Assert.Equal(2000f, plane.landingGear[0].wheel.brakeTorque);
        Assert.Contains("brakes 2000", Print());
        Run("frames 1");
        Assert.Equal(0f, plane.landingGear[0].wheel.brakeTorque);
    }

    [Fact]
    public void PadDrivesThrottleStickDebugLinesAndOrbitCamera()
    {
        PlaneController plane = Fly("trainer");
        // The right trigger raises the throttle at the same 0.01 per frame as W. A stick y of 1
        // tilts the elevator as UpArrow does, while a stick x of 1 moves the ailerons opposite to
        // LeftArrow. Pad up turns the 20 default debug lines off.
        Run("pad RightTrigger 1", "pad LeftStickAxis 1 1", "pad UpClicked true", "frames 10");
        Assert.Equal(0.1f, plane.currentThrottle, 3);
        Assert.Equal(356f, plane.tailElevator[0].transform.localEulerAngles.x, 1);
        Assert.Equal(356f, plane.leftAileron[0].transform.localEulerAngles.x, 1);
        Assert.Equal(4f, plane.rightAileron[0].transform.localEulerAngles.x, 1);
        Assert.Contains("debug lines: 0", Print());
        // C switches to the orbit camera, which gets 30 frames to settle before the right stick
        // turns it. Adding 360 before the modulo keeps a turn across 0 positive: a yaw going from
        // 350 to 20 reads as 30.
        Run("frames 1 C", "frames 30");
        float yaw = Camera.main.transform.eulerAngles.y;
        Run("pad rightStickAxis 1 0", "frames 5");
        Assert.InRange((Camera.main.transform.eulerAngles.y - yaw + 360f) % 360f, 30f, 180f);
    }

    [Fact]
    public void HudShowsSpeedAltitudeAndThrottle()
    {
        PlaneController plane = Fly("trainer");
        // Thirty frames of W leave a forward throttle of 0.30, printed in white. The HUD floors
        // the speed and both altitudes to whole numbers.
        Run("frames 30 W", "frames 1");
        Assert.Contains(string.Format("HUD: speed {0} | altitude {1} | above ground {2} | throttle 0.30 white",
            Mathf.FloorToInt(plane.velocity.magnitude), Mathf.FloorToInt(plane.altitudeSea), Mathf.FloorToInt(plane.altitudeGround)), Print());
        Assert.InRange(plane.altitudeGround, 480f, 500f);
    }

    [Fact]
    public void WingDragCountsTheInducedPartOnce()
    {
        PlaneController plane = Fly("trainer");
        Run("frames 30 W");
        Wing wing = plane.components.OfType<Wing>().First();
        Assert.NotEqual(0f, wing.inducedDrag);
        // This is dynamic pressure times planform area, 0.5·ρ·v²·S. The parasitic part is that
        // times 0.02, and drag.z must equal parasitic plus induced exactly, so the induced part is
        // counted only once.
        float pressure = 0.5f * wing.airDensity * wing.localVelocity.sqrMagnitude * wing.planformArea;
        Assert.Equal(pressure * 0.02f, wing.parasiticDrag, 1);
        Assert.Equal(wing.parasiticDrag + wing.inducedDrag, wing.drag.z);
    }

    [Fact]
    public void F2TogglesTheDebugLines()
    {
        Fly("trainer");
        Assert.Contains("debug lines: 20", Print());
        // Twenty debug lines show by default. The idle frame between the two F2 presses lets the
        // key come up, so the second press turns them back on.
        Run("frames 1 F2");
        Assert.Contains("debug lines: 0", Print());
        Run("frames 1", "frames 1 F2");
        Assert.Contains("debug lines: 20", Print());
    }

    [Fact]
    public void CarrierReleasesAndSpawnsItsCraft()
    {
        PlaneController carrier = Fly("carrier");
        // The carrier config spawns three controllers: the carrier first, then two craft attached
        // to it.
        Assert.Equal(3, Atc.controllers.Count);
        PlaneController drone = Atc.controllers[1], other = Atc.controllers[2];
        Assert.Same(carrier, drone.attachedTo);
        // Tab moves control to controllers[1], and LeftShift releases it, giving it its own
        // rigidbody. The other craft stays attached at x 6.
        Run("frames 1 Tab", "frames 1 LeftShift", "frames 1");
        Assert.Null(drone.attachedTo);
        Assert.NotNull(drone.rigidbody);
        Assert.Same(other, Assert.Single(carrier.attachedControllers));
        Assert.Equal(6f, other.transform.localPosition.x);
        // Two more Tabs wrap control back to the carrier, and P then spawns a new craft in the
        // mirrored slot at x -6.
        Run("frames 1 Tab", "frames 1", "frames 1 Tab", "frames 1 P", "frames 1");
        Assert.Same(carrier, Atc.currentController);
        Assert.Equal(2, carrier.attachedControllers.Count);
        Assert.Equal(-6f, carrier.attachedControllers[1].transform.localPosition.x);
        // Alpha2 releases the second attached craft. After an idle frame, Alpha1 releases the
        // first, leaving none attached.
        Run("frames 1 Alpha2");
        Assert.Same(other, Assert.Single(carrier.attachedControllers));
        Run("frames 1", "frames 1 Alpha1");
        Assert.Empty(carrier.attachedControllers);
    }

    [Fact]
    public void TabSelectsTheNextPlaneAndWraps()
    {
        PlaneController first = Fly("trainer");
        // Clicking Start again adds a second plane. Tab passes input to it and takes it from the
        // first; a further Tab past the last plane wraps back to the first.
        Run("send Start OnClick", "frames 1");
        PlaneController second = Atc.controllers[1];
        Run("frames 1 Tab");
        Assert.Same(second, Atc.currentController);
        Assert.True(second.processInput);
        Assert.False(first.processInput);
        Run("frames 1", "frames 1 Tab");
        Assert.Same(first, Atc.currentController);
    }

    [Fact]
    public void F1CreatesTheLastPlaneAgain()
    {
        Fly("boxplane");
        // F1 builds another plane from the config flown last, under the same name.
        Run("frames 1 F1");
        Assert.Equal(new[] { "boxplane", "boxplane" }, Atc.controllers.Select(c => c.name));
    }

    [Fact]
    public void CSwitchesBetweenTheFollowingCameras()
    {
        PlaneController plane = Fly("trainer");
        // After "wheel 1" the follow distance is 40, and the main camera sits within a unit of
        // that from the centre of gravity.
        Run("frames 5", "wheel 1", "frames 1");
        Assert.Equal("Main Camera", Camera.main.name);
        Assert.Equal(40f, Camera.main.GetComponent<FlyCamera>().followDistance);
        Assert.InRange((Camera.main.transform.position - plane.centerOfGravity.position).magnitude, 39f, 41f);
        // The orbit camera keeps a radius of 10 around the centre of gravity, and a second C
        // returns to the main camera.
        Run("frames 1 C", "frames 30");
        Assert.Equal("Orbit Camera", Camera.main.name);
        Assert.Equal(10f, (Camera.main.transform.position - plane.centerOfGravity.position).magnitude, 2);
        Run("frames 1 C");
        Assert.Equal("Main Camera", Camera.main.name);
    }

    [Fact]
    public void ClickingAPartBreaksItOffIntoDebris()
    {
        PlaneController plane = Fly("trainer");
        Run("frames 1 Mouse0");
        Transform camera = Camera.main.transform;
        // This is the part's position in camera space, projected to pixels for a 60 degree
        // vertical field of view (tan 30° is the square root of 1/3). The x value is also divided
        // by the aspect ratio width/height, and (n + 1) / 2 maps -1..1 onto the screen size.
        Vector3 local = Quaternion.Inverse(camera.rotation) * (plane.components[0].physicalObj.transform.position - camera.position);
        float tan = Mathf.Sqrt(1f / 3f);
        Run(string.Format("mouse {0} {1}", (local.x / local.z / tan / Screen.width * Screen.height + 1f) / 2f * Screen.width,
            (local.y / local.z / tan + 1f) / 2f * Screen.height), "frames 1");
        // The click breaks the part off into one debris controller that owns all of its parts. The
        // plane may be gone, which Unity's bool conversion reads as false, but the two counts must
        // still add up to the trainer's 7 parts.
        PlaneController debris = Assert.Single(Atc.dumbControllers);
        Assert.True(debris.components.All(c => c.controller == debris));
        Assert.Equal(7, debris.components.Count + (plane ? plane.components.Count : 0));
    }

    [Fact]
    public void FloatingOriginShiftsTheWorldBackAroundTheCamera()
    {
        PlaneController plane = Fly("trainer");
        ((FloatingOrigin)Object.FindObjectOfType(typeof(FloatingOrigin))).threshold = 20f;
        Vector3 groundBefore = Host.Find("Ground").transform.position;
        Run("frames 1");
        Vector3 camera = Camera.main.transform.position;
        Assert.Equal(0f, camera.x, 3);
        Assert.Equal(0f, camera.z, 3);
        Assert.NotEqual(groundBefore.z, Host.Find("Ground").transform.position.z);
        // Five more frames must leave every part attached, with each part's local velocity under
        // 50.
        Run("frames 5");
        Assert.Empty(Atc.dumbControllers);
        Assert.All(plane.components, c => Assert.True(c.localVelocity.magnitude < 50f));
    }

    [Fact]
    public void SavedPlaneReadsBackWithTheSameParts()
    {
        PlaneController plane = Fly("boxplane");
        Fuselage body = plane.components[0].fuselage;
        Assert.Equal(Fuselage.FuselageType.Box, body.type);
        Assert.Equal(6f, body.length);
        var json = new JSONClass();
        body.ToJSON(ref json);
        // Only the fuselage is written to JSON. The plane built from that text must still list the
        // same parts in the same order, compared by type, name, mass and local position.
        GameObject copy = PlaneCreator.Instance.CreatePlane(JSONNode.Parse(json.ToString()), "copy", Vector3.zero, Vector3.zero);
        Func<PlaneController, string> parts = p => string.Join(", ", p.components.Select(c => c.GetType().Name + " " + c.name + " " + c.mass + " " + c.transform.localPosition));
        Assert.Equal(parts(plane), parts(copy.GetComponent<PlaneController>()));
        Assert.Equal(Fuselage.FuselageType.Box, copy.GetComponent<PlaneController>().components[0].fuselage.type);
    }

    [Fact]
    public void FlightLogRecordsEverySecondAndPlaybackDrawsIt()
    {
        Fly("trainer");
        Run("frames 160");
        Engine.Quit();
        // After Quit, log.txt splits on ';' into four pieces: three records and the text after the
        // last separator. Record i lines up with playback point i, whose y is the record's second
        // field.
        string[] records = File.ReadAllText("log.txt").Split(';');
        Assert.Equal(4, records.Length);
        // A second Host built with true replays the log and draws one line point per record.
        var playback = new Host(output, true);
        playback.Run("frames 160");
        Vector3[] points = ((FlightLogPlayback)Object.FindObjectOfType(typeof(FlightLogPlayback))).playbackLineRenderer.Points;
        Assert.Equal(3, points.Length);
        Assert.Equal(float.Parse(records[2].Split(',')[1]), points[2].y, 3);
    }
}
