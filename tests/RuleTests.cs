/*
 * Rule tests put single components on bare GameObjects, without a GameTest host, and call their
 * methods directly. They check air density, wind, config storage, list scrolling, input mixing and
 * singleton lookup.
 */
using GamepadInput;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// xunit builds a new instance for every test, so Engine.Reset runs before each one.
    /// </summary>
    public RuleTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void AirDensityFollowsTheTroposphereBetweenItsLimits()
    {
        var environment = new GameObject("Environment").AddComponent<Environment>();
        // Density falls from 1.225 just above sea level to about 0.74 at 5000. At exactly 0 and at
        // 12000 it reads 1, so both limits fall outside the modelled range.
        Assert.Equal(1f, environment.CalculateAirDensity(Vector3.zero));
        Assert.Equal(1f, environment.CalculateAirDensity(new Vector3(0f, 12000f, 0f)));
        Assert.Equal(1.225f, environment.CalculateAirDensity(new Vector3(0f, 0.01f, 0f)), 3);
        Assert.Equal(0.74f, environment.CalculateAirDensity(new Vector3(0f, 5000f, 0f)), 2);
    }

    [Fact]
    public void TurningWindOffStopsItAndOnKeepsIt()
    {
        var environment = new GameObject("Environment").AddComponent<Environment>();
        environment.windVelocity = new Vector3(1f, 2f, 3f);
        // The wind keeps its velocity only while isWindy is true; switching it off zeroes it.
        environment.isWindy = true;
        Assert.Equal(new Vector3(1f, 2f, 3f), environment.windVelocity);
        environment.isWindy = false;
        Assert.Equal(Vector3.zero, environment.windVelocity);
    }

    [Fact]
    public void AddConfigWithoutOverwriteKeepsTheFirst()
    {
        var configs = new GameObject("Configs").AddComponent<PlaneConfigController>();
        // AddConfig overwrites by default. With false it keeps an existing entry and returns
        // false. An unknown name gives an empty string.
        Assert.True(configs.AddConfig("glider", "one"));
        Assert.False(configs.AddConfig("glider", "two", false));
        Assert.Equal("one", configs.GetConfig("glider"));
        Assert.True(configs.AddConfig("glider", "three"));
        Assert.Equal("three", configs.GetConfig("glider"));
        Assert.Equal(string.Empty, configs.GetConfig("unknown"));
    }

    [Fact]
    public void ScrollStaysBetweenZeroAndTextsPastTheSlots()
    {
        var list = new GameObject("List").AddComponent<ScrollList>();
        list.options = new ScrollListOption[4];
        // With 10 texts and 4 slots the offset stops at 10 - 4 = 6, and each scroll of +1 moves it
        // back by one.
        list.SetTexts(new string[10]);
        for (int i = 0; i < 10; i++)
        {
            list.OnScroll(-1f);
        }
        Assert.Equal(6, list.scrollOffset);
        list.OnScroll(1f);
        Assert.Equal(5, list.scrollOffset);
        // With only 2 texts, fewer than the 4 slots, the highest offset is 0, so the final -1
        // cannot move it.
        list.SetTexts(new string[2]);
        list.OnScroll(1f);
        list.OnScroll(1f);
        list.OnScroll(1f);
        list.OnScroll(1f);
        list.OnScroll(1f);
        list.OnScroll(-1f);
        Assert.Equal(0, list.scrollOffset);
    }

    [Fact]
    public void KeysOverrideThePad()
    {
        var input = new GameObject("Input").AddComponent<InputController>();
        // Pad throttle is the right trigger minus the left, 0.5 - 0.2 = 0.3. The right shoulder
        // gives yaw -1, stick y gives pitch, and stick x gives roll with its sign flipped; X gives
        // full brakes.
        input.padState = new GamepadState { RightTrigger = 0.5f, LeftTrigger = 0.2f, RightShoulder = true, LeftStickAxis = new Vector2(0.5f, 0.25f), X = true };
        Assert.Equal(0.3f, input.GetThrottle(), 3);
        Assert.Equal(-1f, input.GetYaw());
        Assert.Equal(0.25f, input.GetPitch());
        Assert.Equal(-0.5f, input.GetRoll());
        Assert.Equal(1f, input.GetBrakes());
        // Held keys override the pad on every axis, each giving a full ±1.
        Input.Hold(new[] { KeyCode.S, KeyCode.PageUp, KeyCode.Comma, KeyCode.DownArrow, KeyCode.LeftArrow });
        Assert.Equal(-1f, input.GetThrottle());
        Assert.Equal(1f, input.GetYaw());
        Assert.Equal(-1f, input.GetPitch());
        Assert.Equal(1f, input.GetRoll());
    }

    [Fact]
    public void SingletonFindsTheNextInstanceOnceTheFirstIsDestroyed()
    {
        var first = new GameObject("First").AddComponent<Environment>();
        Assert.Same(first, Environment.Instance);
        // Destroy takes effect only at FlushDestroys, after which Instance moves on to the second
        // Environment.
        Object.Destroy(first.gameObject);
        Engine.FlushDestroys();
        var second = new GameObject("Second").AddComponent<Environment>();
        Assert.Same(second, Environment.Instance);
    }
}
