/*
 * Checks culling groups and projected shadows as the engine loop runs them. The culling test
 * registers two recorders, places their bounding spheres and steps the loop. Each step the group
 * reports visibility and distance-band changes into the recorders' event lists. The shadow tests
 * reset XProjShadow's static state through reflection, add casters under owner transforms and read
 * the blob objects or the shadow camera's placement after the loop has run.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// C9: culling groups: objects in view and their distance bands, reported as the camera renders each frame; shadows.
public class CullingTests
{
    /// <summary>
    /// Records every callback from the group as text, so a test can check both the order and the
    /// band numbers.
    /// </summary>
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
        // The camera sits at the origin and faces +z, so this sphere lies 5 units ahead and the
        // other lies 5 units behind.
        group.UpdateBoundingSphere(front, new Vector3(0, 0, 5), 1);
        group.UpdateBoundingSphere(behind, new Vector3(0, 0, -5), 1);

        EngineLoop.Step();
        Assert.Contains("visible True", front.events);
        Assert.True(group.IsVisible(front));
        Assert.False(group.IsVisible(behind));

        group.UpdateBoundingSphere(front, new Vector3(0, 0, 15), 1);
        EngineLoop.Step();
        // 15 units out falls between the distances 10 and 20, which is band 1. lodMax is 2, the
        // number of distances given.
        Assert.Equal("band 1/2", front.events[front.events.Count - 1]);
    }

    [Fact]
    public void C9_ALevelOneCasterGetsTheShippedBlobShadowUnderItsOwnerWhichFollowsIt()
    {
        EngineLoop.Reset();
        // The shadow assets are read from this folder of the repository, so the blob mesh can
        // load.
        Application.dataPath = Path.Combine(Run.RepoRoot, "001_XGUI");
        // XProjShadow keeps its objects in statics and gives up on the blob view for the run once it failed to load (an
        // earlier test's data folder lacks it): a fresh one.
        typeof(XProjShadow).GetField("m_Root", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(XProjShadow).GetField("s_notLoadObject", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Transform owner = new GameObject("hero").transform;
        owner.position = new Vector3(3f, 0f, 4f);
        MeshRenderer body = new GameObject("body").AddComponent<MeshRenderer>();
        body.transform.SetParent(owner, false);

        // The third argument is the caster's level; level 1 gets a blob shadow instead of the
        // shadow camera.
        XProjShadow.scene.AddCast(1, body, 1, owner);
        EngineLoop.Step();
        // Active blobs sit under a "SimpleShaodw_Active" object, a sibling of the shadow's own
        // object.
        Transform blob = XProjShadow.scene.transform.parent.Find("SimpleShaodw_Active").GetChild(0);
        Assert.NotNull(blob.GetComponent<MeshFilter>());
        Assert.NotNull(blob.GetComponent<MeshRenderer>());
        Assert.Equal(owner.position, blob.position);
        owner.position = new Vector3(-6f, 1f, 2f);
        EngineLoop.Step();
        // The blob follows its owner on the next step, not only when it is created.
        Assert.Equal(owner.position, blob.position);
    }

    [Fact]
    public void C9_LevelTwoCastersWithoutACentreKeepTheShadowCameraOnAndCentredOnThem()
    {
        EngineLoop.Reset();
        // Only the root is cleared, so this test gets a new shadow object.
        typeof(XProjShadow).GetField("m_Root", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        XProjShadow shadow = XProjShadow.scene;
        Vector3[] places = { new Vector3(-4f, 0f, -2f), new Vector3(-2f, 1f, -6f) };
        for (int i = 0; i < places.Length; i++)
        {
            Transform owner = new GameObject("hero" + i).transform;
            owner.position = places[i];
            MeshRenderer body = new GameObject("body").AddComponent<MeshRenderer>();
            body.transform.SetParent(owner, false);
            // The first argument differs for each caster (1 and 2), so both stay registered.
            shadow.AddCast(i + 1, body, 2, owner);
        }

        EngineLoop.RunFrames(3);
        Assert.True(shadow.GetComponent<Camera>().enabled);
        Assert.True(shadow.GetComponent<Projector>().enabled);
        // The camera centres on the mean of the owners: x is (-4 + -2) / 2 = -3 and z is (-2 + -6)
        // / 2 = -4. The heights are not checked.
        Assert.Equal(-3f, shadow.transform.position.x, 3);
        Assert.Equal(-4f, shadow.transform.position.z, 3);
    }
}
