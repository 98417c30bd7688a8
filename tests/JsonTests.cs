/*
 * SimpleJSON tests check several things: object keys keep file order, and absent keys and JSON
 * null read as null with zero and false defaults. Written text must parse back the same under any
 * culture, and malformed text must throw FormatException.
 */
using System;
using System.Globalization;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class JsonTests
{
    [Fact]
    public void ObjectsKeepKeysAndValuesInFileOrder()
    {
        JSONNode root = JSON.Parse("{\"b\": 1, \"a\": {\"x\": true}, \"c\": \"s\"}");
        Assert.Equal(3, root.Count);
        Assert.Equal(new[] { "b", "a", "c" }, new[] { root.AsObject.Key(0), root.AsObject.Key(1), root.AsObject.Key(2) });
        Assert.Equal(1, root[0].AsInt);
        Assert.True(root[1]["x"].AsBool);
        Assert.Equal("s", root[2].Value);
    }

    [Fact]
    public void MissingKeysReadAsNullAndZero()
    {
        JSONNode root = JSON.Parse("{\"list\": [1.5], \"none\": null}");
        // A missing key gives a node that compares equal to null yet can still be indexed further,
        // reading 0 and false. An index past the end of a list also reads 0.
        Assert.True(root["missing"] == null);
        Assert.True(root["none"] == null);
        Assert.False(root["list"] == null);
        Assert.Equal(0f, root["missing"]["deeper"][3].AsFloat);
        Assert.Equal(0, root["list"][1].AsInt);
        Assert.False(root["missing"].AsBool);
        Assert.Equal(1.5f, root["list"][0].AsFloat);
    }

    [Fact]
    public void WrittenTextReadsBackInAnyCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German formatting writes decimals with a comma, so any culture-dependent writing or
        // reading would fail here. The finally block restores the culture for other tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var json = new JSONClass();
            json.Add("mass", new JSONData(12.5f));
            json.Add("breakable", new JSONData(true));
            json.Add("name", new JSONData("say \"hi\""));
            json.Add("pos", JSON.ToArray(new Vector3(1f, -2.25f, 3f)));
            // Assigning to an existing key replaces its value, which is why Count stays 4.
            json["mass"] = new JSONData(7.5f);
            Assert.Equal("\"say \\\"hi\\\"\"", json["name"].ToString());
            JSONNode back = JSON.Parse(json.ToString());
            Assert.Equal(7.5f, back["mass"].AsFloat);
            Assert.True(back["breakable"].AsBool);
            Assert.Equal("say \"hi\"", back["name"].Value);
            Assert.Equal(-2.25f, back["pos"][1].AsFloat);
            Assert.Equal(4, back.Count);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void BrokenTextThrows()
    {
        Assert.Throws<FormatException>(() => JSON.Parse("{\"a\": "));
        Assert.Throws<FormatException>(() => JSON.Parse("{\"a\": 1} x"));
        Assert.Throws<FormatException>(() => JSON.Parse("[wing]"));
    }
}
