/*
 * Tests drive the launch flow, the SceneLoading transition, the global manager and Messenger by
 * stepping time with Seconds or Frames and checking scene names, callbacks, time scale and
 * listener output. The timing checks bracket when a change happens rather than pin an exact
 * instant.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests : EngineTest
{
    [Fact]
    public void LaunchOpensTheHomeSceneAfterTheNetworkCheckAndItsDelay()
    {
        SceneManager.AddToBuild("Launch", () => new GameObject("LaunchManager").AddComponent<LaunchManager>());
        SceneManager.AddToBuild("LaunchScene", () => new GameObject("LaunchScene").AddComponent<LaunchScene>());
        // Times add up: the scene is still Launch at 1.9 s and LaunchScene by 2.1 s. At 7.5 s a
        // SceneLoading is running while LaunchScene stays active, and by 9.0 s the home scene is
        // active.
        SceneManager.LoadScene(0);
        Seconds(1.9f);
        Assert.Equal("Launch", SceneManager.GetActiveScene().name);
        Seconds(0.2f);
        Assert.Equal("LaunchScene", SceneManager.GetActiveScene().name);
        Seconds(5.4f);
        Assert.NotNull(SceneLoading.current);
        Assert.Equal("LaunchScene", SceneManager.GetActiveScene().name);
        Seconds(1.5f);
        Assert.Equal("0_1_HomeScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SceneLoadingFadesThroughTheLoadingPageAndIsRemovedOnce()
    {
        List<string> seen = new List<string>();
        SceneManager.sceneLoaded += OnLoaded;
        Messenger.AddListener("stale", () => seen.Add("stale heard"));
        // The 1 s delay is why nothing is seen at 0.9 s; the handlers attached below still catch
        // every phase.
        MySceneManager.Instance.ReplaceScene("Next", 1f, false);
        SceneLoading loading = SceneLoading.current;
        // A second request while one is under way returns the running SceneLoading instead of
        // starting another.
        Assert.Same(loading, SceneLoading.Create("Other", false));
        loading.OnLoadStart += l => seen.Add("start");
        loading.OnLoading += l => seen.Add("loading " + SceneManager.GetActiveScene().name);
        loading.OnLoadEnd += l => seen.Add("end " + SceneManager.GetActiveScene().name);
        loading.OnRemoved += l => seen.Add("removed");
        Frames(1);
        Assert.True(InputUtil.isOnUI);
        Seconds(0.9f);
        Assert.Empty(seen);
        Seconds(3.5f);
        SceneManager.sceneLoaded -= OnLoaded;
        // The stale listener was added before the scene change and is not heard afterwards, so the
        // expected list has no stale entry.
        Messenger.DispatchEvent("stale");
        // Scene loads interleave with the events: the loading page loads before OnLoading fires,
        // and Next loads before OnLoadEnd.
        Assert.Equal(new[] { "start", "CCATS1072_LoadingPage", "loading CCATS1072_LoadingPage", "Next", "end Next", "removed" }, seen);
        Assert.True(SceneLoading.current == null);
        Assert.False(InputUtil.isOnUI);
        Assert.Equal("Next", SceneLoading.currSceneName);

        void OnLoaded(Scene scene, LoadSceneMode mode)
        {
            seen.Add(scene.name);
        }
    }

    [Fact]
    public void TheGlobalManagerIsSingleAndPausesTimeWhileAnAdShows()
    {
        MyGlobalManager first = MyGlobalManager.Instance;
        GameObject copy = new GameObject("copy");
        copy.AddComponent<MyGlobalManager>();
        Frames(1);
        // Assert.False on a UnityEngine.Object checks that it was destroyed: the extra manager is
        // gone one frame after it is added.
        Assert.False(copy);
        Assert.Same(first, MyGlobalManager.Instance);
        Assert.Equal("[GlobalManager]", first.name);

        PluginManager plugin = PluginManager.Instance;
        // The payload carries the ad type as the enum's integer; collapsing a banner that never
        // paused time leaves the scale at 1.
        plugin.SendMessage("OnAdsCollapsed", "{\"ad_type\":\"" + (int)AdType.Banner_Ad + "\"}");
        Assert.Equal(1f, Time.timeScale);
        plugin.OnAdsShowHandler(AdType.Interstitial_Ad);
        Assert.Equal(0f, Time.timeScale);
        plugin.SendMessage("OnAdsCollapsed", "{\"ad_type\":\"" + (int)AdType.Interstitial_Ad + "\"}");
        Assert.Equal(1f, Time.timeScale);
        // Showing a banner does not pause time; only the interstitial did.
        plugin.OnAdsShowHandler(AdType.Banner_Ad);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MessengerDeliversByNameAndArgumentType()
    {
        List<string> heard = new List<string>();
        System.Action plain = () => heard.Add("plain");
        System.Action<int> withInt = n => heard.Add("int " + n);
        Messenger.AddListener("e", plain);
        // Listeners with different argument types share the name but stay apart, so each dispatch
        // reaches only the matching signature.
        Messenger.AddListener<int>("e", withInt);
        Messenger.DispatchEvent("e");
        Messenger.DispatchEvent<int>("e", 3);
        Messenger.RemoveListener("e", plain);
        Messenger.DispatchEvent("e");
        Messenger.DispatchEvent<int>("e", 4);
        // Cleanup drops the remaining int listener, so the dispatch of 5 is not heard.
        Messenger.Cleanup();
        Messenger.DispatchEvent<int>("e", 5);
        Assert.Equal(new[] { "plain", "int 3", "int 4" }, heard);
    }
}
