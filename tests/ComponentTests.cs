/*
 * Exercises single components and helper extensions without the player screens. It covers a Pool
 * that hands out and restocks objects, extension methods that set every member of Unity value
 * types to positive or negative infinity, and reading a download's size from the panel's
 * Content-Length answer. It also covers an ActivateOnEnable component whose tween target is
 * switched on only after a frame. Each test builds its objects in code and steps the engine with
 * Engine.Frame wherever a change needs a frame to show.
 */
using frame8.Logic.Misc.Other.Extensions;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class ComponentTests : PlayerTest
{
    [Fact]
    public void PoolHandsOutInactiveObjectsAndRefillsDestroyedOnes()
    {
        Pool pool = new GameObject("Pool").AddComponent<Pool>();
        pool.CreatePool(new GameObject("Bullet"), 2);
        GameObject first = pool.GetObject(), second = pool.GetObject();
        Assert.True(first.activeSelf && second.activeSelf && first != second);
        // Two objects were pooled and both are out, so a third request finds nothing and gives
        // null.
        Assert.Null(pool.GetObject());

        // Unity destroys objects at the end of the frame, so one frame is stepped before the pool
        // is asked again. The first call after that still gives null; only the next one returns a
        // new active object, not the destroyed one.
        Object.Destroy(first);
        Engine.Frame();
        Assert.Null(pool.GetObject());
        GameObject refill = pool.GetObject();
        Assert.True(refill && refill.activeSelf && refill != first);
    }

    [Fact]
    public void InfinityValuesFillEveryMember()
    {
        Vector2 v2 = new Vector2(1, 2).SetToInfinity();
        Vector3 v3 = Vector3.one.SetToNegativeInfinity();
        Vector4 v4 = new Vector4().SetToInfinity();
        Bounds bounds = new Bounds().SetToInfinity();
        Rect rect = new Rect(1, 2, 3, 4).SetToNegativeInfinity();

        Assert.True(float.IsPositiveInfinity(v2.x) && float.IsPositiveInfinity(v2.y));
        Assert.True(float.IsNegativeInfinity(v3.x) && float.IsNegativeInfinity(v3.z));
        Assert.True(float.IsPositiveInfinity(v4.w));
        // The stub's Bounds reports size as twice its extents, and twice infinity is still
        // infinite.
        Assert.True(float.IsPositiveInfinity(bounds.center.y) && float.IsPositiveInfinity(bounds.size.z));
        Assert.True(float.IsNegativeInfinity(rect.x) && float.IsNegativeInfinity(rect.height));
    }

    [Fact]
    public void ContentLengthIsReadFromThePanelsAnswer()
    {
        string url = "http://relaya.example:8880/images/news.png";
        // The expected length is the size of the image file kept beside the catalog file.
        long size = new System.IO.FileInfo(System.IO.Path.GetDirectoryName(Catalog) + "/images/news.png").Length;
        Assert.Equal(size, new WWW(url).GetContentLengthFromHeader());
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SendWebRequest();
        Assert.Equal(size, request.GetContentLengthFromHeader());
        // A request that was never sent has no answer headers, and its length then reads -1.
        Assert.Equal(-1, UnityWebRequest.Get(url).GetContentLengthFromHeader());
    }

    [Fact]
    public void ActivateOnEnableOpensItsTweenAfterTheFirstFrame()
    {
        GameObject holder = new GameObject("Holder");
        holder.SetActive(false);
        ActivateOnEnable activate = holder.AddComponent<ActivateOnEnable>();
        activate.EasyTweenStart.Target.SetActive(false);
        holder.SetActive(true);
        // Enabling the holder leaves the tween target off during that frame; it comes on only once
        // Engine.Frame has run.
        Assert.False(activate.EasyTweenStart.Target.activeSelf);

        Engine.Frame();
        Assert.True(activate.EasyTweenStart.Target.activeSelf);
    }
}
