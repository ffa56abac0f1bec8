/*
 * Checks PublicData's defaults on an unused directory, and that a stored SFX state is still read
 * back after Engine.Reset on the same directory, which the test treats as a restart.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PublicDataTests
{
    [Fact]
    public void DefaultsAndAStoredValueAfterARestart()
    {
        // The GUID gives a new directory, so no values stored by another run are present.
        string dir = Path.Combine(Path.GetTempPath(), "dorothy-" + Guid.NewGuid().ToString("N"));
        Engine.Reset(dir);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { PublicData.GetQuality(), PublicData.GetMusicState(), PublicData.GetSFXState() });
        Vector2 size = PublicData.GetTextures();
        Assert.Equal(new[] { 1280f, 720f }, new[] { size.x, size.y });
        PublicData.SetSFXState(2);
        Engine.Reset(dir);
        Assert.Equal(2, PublicData.GetSFXState());
    }
}
