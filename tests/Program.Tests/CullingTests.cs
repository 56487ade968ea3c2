using System.Collections.Generic;
using UnityEngine;
using Xunit;

// C9: culling groups: objects in view and their distance bands, reported as the camera renders each frame.
public class CullingTests
{
    private class Culled : XCullingGroup.ICulling
    {
        public readonly List<string> events = new List<string>();

        public XCullingGroup cullingGroup { get; set; }

        public void OnXCullingVisible(bool visible)
        {
            events.Add("visible " + visible);
        }

        public void OnXCullingDistance(int lod, int lodMax)
        {
            events.Add("band " + lod + "/" + lodMax);
        }
    }

    [Fact]
    public void C9_ObjectsInViewBecomeVisibleAndReportTheirDistanceBand()
    {
        EngineLoop.Reset();
        Camera camera = new GameObject("Camera").AddComponent<Camera>();
        XCullingGroup group = new GameObject("Culling").AddComponent<XCullingGroup>();
        group.targetCamera = camera;
        group.distances = new float[] { 10, 20 };
        Culled front = new Culled();
        Culled behind = new Culled();
        group.AddCullingObject(front);
        group.AddCullingObject(behind);
        group.UpdateBoundingSphere(front, new Vector3(0, 0, 5), 1);
        group.UpdateBoundingSphere(behind, new Vector3(0, 0, -5), 1);

        EngineLoop.Step();
        Assert.Contains("visible True", front.events);
        Assert.True(group.IsVisible(front));
        Assert.False(group.IsVisible(behind));

        group.UpdateBoundingSphere(front, new Vector3(0, 0, 15), 1);
        EngineLoop.Step();
        Assert.Equal("band 1/2", front.events[front.events.Count - 1]);
    }
}
