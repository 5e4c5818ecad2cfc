/*
 * Tests scene effect components by building each one as a scene would, with inspector fields set
 * while the object is inactive and then activated, and stepping frames through PlayerLoop with
 * fixed deltas so the expected offsets, angles and timings can be worked out exactly. Materials
 * are copies of Resources assets, so each test changes its own instances. Private serialized
 * fields are set by reflection. The two mirror tests replace the current level info, which Dispose
 * puts back.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Scene components built as a scene holds them (inspector values set before Awake), run through PlayerLoop.
public class EffectsTests : IDisposable
{
    /// <summary>
    /// Captured before any test runs, because the mirror tests replace the level info that later
    /// code reads.
    /// </summary>
    private readonly LevelInfo _previousLevel = UnityService<TransientDataManager>.Instance.CurrentLevelInfo;

    public EffectsTests()
    {
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        UnityService<TransientDataManager>.Instance.CurrentLevelInfo = _previousLevel;
        PlayerLoop.Reset();
    }

    private static Material NewMaterial(string name)
    {
        // Copies the loaded asset, so changes land on a fresh instance and not on the shared
        // resource.
        return new Material((Material)Resources.Load("Fx/" + name, typeof(Material)));
    }

    private static Renderer WithMaterials(GameObject go, params string[] names)
    {
        Renderer renderer = go.AddComponent<MeshRenderer>();
        // One material per name, in order, so a material index matches the name's position.
        renderer.sharedMaterials = Array.ConvertAll(names, NewMaterial);
        return renderer;
    }

    /// <summary>An inactive object whose component gets its inspector values; activating it wakes it, as a scene load does.</summary>
    private static T Placed<T>(GameObject go, Action<T> inspector) where T : Component
    {
        // Inactive first, so that Awake waits until the inspector values have been set; activating
        // at the end wakes it.
        go.SetActive(false);
        T component = go.AddComponent<T>();
        inspector(component);
        go.SetActive(true);
        return component;
    }

    private static void SetField(object target, string name, object value)
    {
        // Finds only non-public instance fields, for serialized settings with no public setter.
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    [Fact]
    public void SkyDomeTurnsAtItsSpeedsOnRealTimeAndPicksACloudTexture()
    {
        new GameObject("UnityServiceManager", typeof(UnityServiceManager));
        Transform clear = new GameObject("ClearSky").transform;
        GameObject clouds = new GameObject("Clouds");
        WithMaterials(clouds, "Clouds");
        Texture2D[] textures = { new Texture2D(1, 1), new Texture2D(1, 1) };
        Placed<SkyDome>(new GameObject("SkyDome"), s =>
        {
            s.ClearSkyMesh = clear;
            s.CloudsMesh = clouds.transform;
            s.Clouds = textures;
            s.ClearSkySpeed = 10f;
            s.CloudsSpeed = 20f;
        });

        PlayerLoop.Frame(0.1f);
        // Start angles are taken after one frame, so any set-up turn in the first frame is not
        // counted.
        float clearStart = clear.eulerAngles.y, cloudsStart = clouds.transform.eulerAngles.y;
        Time.timeScale = 0f;
        PlayerLoop.Run(5, 0.1f);

        // With timeScale at 0, five frames of 0.1 s still turn the clear sky 10°/s × 0.5 s = 5°
        // and the clouds 20°/s × 0.5 s = 10°, so the turn uses unscaled time. DeltaAngle handles a
        // wrap past 360.
        Assert.Equal(5f, Mathf.DeltaAngle(clearStart, clear.eulerAngles.y), 2);
        Assert.Equal(10f, Mathf.DeltaAngle(cloudsStart, clouds.transform.eulerAngles.y), 2);
        Assert.Contains(clouds.renderer.sharedMaterial.mainTexture, textures);
    }

    [Fact]
    public void WaterMovesItsTextureAndBumpMapOffsetsAtTheirSpeeds()
    {
        GameObject water = new GameObject("Water");
        WithMaterials(water, "Water");
        water.AddComponent<WaterMovement>().BumpMapSpeed = new Vector2(1f, 4f);

        PlayerLoop.Run(4, 0.25f);

        Material material = water.renderer.sharedMaterial;
        // Four frames of 0.25 s make one second. The bump map moves (0.1, 0.4), a tenth of its (1,
        // 4) speed, and the main texture moves (0.2, 0.2) with its speed left unset.
        Assert.Equal(new Vector2(0.2f, 0.2f), material.mainTextureOffset);
        Assert.Equal(new Vector2(0.1f, 0.4f), material.GetTextureOffset("_BumpMap"));
    }

    [Fact]
    public void ScrollingUVsAdvanceAlsoWhileTheRendererIsHidden()
    {
        GameObject go = new GameObject("Scrolling");
        Renderer renderer = WithMaterials(go, "Base", "Detail");
        Placed<ScrollingUVs>(go, s =>
        {
            s.uvAnimationRate = new Vector2(1f, 0.5f);
            s.textureName = "_Detail";
            s.materialIndex = 1;
        });

        PlayerLoop.Run(2, 0.25f);
        // Two frames of 0.25 s at rate (1, 0.5) give 0.5 s × rate = (0.5, 0.25) on the second
        // material's _Detail texture.
        Assert.Equal(new Vector2(0.5f, 0.25f), renderer.sharedMaterials[1].GetTextureOffset("_Detail"));
        renderer.enabled = false;
        PlayerLoop.Run(2, 0.25f);
        // While hidden, the material's offset stays where it was.
        Assert.Equal(new Vector2(0.5f, 0.25f), renderer.sharedMaterials[1].GetTextureOffset("_Detail"));
        renderer.enabled = true;
        PlayerLoop.Frame(0.25f);
        // One visible frame later the offset is (1.25, 0.625), that is 1.25 s × rate, so time kept
        // adding up while hidden and the whole of it is applied at once.
        Assert.Equal(new Vector2(1.25f, 0.625f), renderer.sharedMaterials[1].GetTextureOffset("_Detail"));
    }

    [Fact]
    public void TextureScrollerSlidesEveryTargetToItsOffsetOverTheDurationOrAtOnce()
    {
        Renderer first = WithMaterials(new GameObject("First"), "Slide");
        Renderer second = WithMaterials(new GameObject("Second"), "Slide");
        TextureScroller scroller = Placed<TextureScroller>(new GameObject("Scroller"), s =>
        {
            s.TargetRenderer = new[] { first, second };
            s.UpdateRate = 0.1f;
        });

        scroller.SlideTexture(new Vector2(1f, 0f), 1f);
        PlayerLoop.Run(2, 0.25f);
        // Sliding to (1, 0) over 1 s puts both renderers halfway, at (0.5, 0), after 0.5 s, and at
        // the target after 1 s.
        Assert.Equal(new Vector2(0.5f, 0f), first.sharedMaterial.mainTextureOffset);
        Assert.Equal(new Vector2(0.5f, 0f), second.sharedMaterial.mainTextureOffset);
        PlayerLoop.Run(2, 0.25f);
        Assert.Equal(new Vector2(1f, 0f), second.sharedMaterial.mainTextureOffset);

        scroller.SlideTexture(new Vector2(0.5f, 0.5f), 0f);
        PlayerLoop.Frame(0.25f);
        // A duration of 0 reaches the target within a single frame.
        Assert.Equal(new Vector2(0.5f, 0.5f), first.sharedMaterial.mainTextureOffset);
    }

    [Fact]
    public void UVSwitchShowsEachFrameForItsTimeThenWraps()
    {
        GameObject go = new GameObject("Flipbook");
        WithMaterials(go, "Flipbook");
        UVSwitch.FrameInfo frame0 = new UVSwitch.FrameInfo { Tilling = new Vector2(0.5f, 1f), Offset = Vector2.zero };
        UVSwitch.FrameInfo frame1 = new UVSwitch.FrameInfo { Tilling = new Vector2(0.5f, 1f), Offset = new Vector2(0.5f, 0f) };
        Placed<UVSwitch>(go, s =>
        {
            s.TimePerFrame = 0.5f;
            s.Frames = new[] { frame0, frame1 };
        });

        PlayerLoop.Run(3, 0.25f);
        Material material = go.renderer.sharedMaterial;
        // After 0.75 s the first frame is still shown, with its tiling used as the texture scale.
        Assert.Equal(frame0.Offset, material.mainTextureOffset);
        Assert.Equal(frame0.Tilling, material.mainTextureScale);
        PlayerLoop.Frame(0.25f);
        // At 1 s the second frame shows, and by 1.75 s it has wrapped back to the first.
        Assert.Equal(frame1.Offset, material.mainTextureOffset);
        PlayerLoop.Run(3, 0.25f);
        Assert.Equal(frame0.Offset, material.mainTextureOffset);
    }

    [Fact]
    public void RenderQueuesAreSetPerMode()
    {
        // Builds a fresh three-material object for each mode and returns the render queue of each
        // material.
        Func<SetRenderingQueue.RenderQueue, int[], int[]> queues = (mode, custom) =>
        {
            GameObject go = new GameObject("Queued");
            WithMaterials(go, "A", "B", "C");
            Placed<SetRenderingQueue>(go, q =>
            {
                SetField(q, "_renderQueue", mode);
                SetField(q, "_customQueues", custom);
            });
            return Array.ConvertAll(go.renderer.sharedMaterials, m => m.renderQueue);
        };

        Assert.Equal(new[] { 2500, 2500, 2500 }, queues(SetRenderingQueue.RenderQueue.Green, new[] { 3000 }));
        Assert.Equal(new[] { 2510, 2510, 2510 }, queues(SetRenderingQueue.RenderQueue.OverGreen, new[] { 3000 }));
        // Green and OverGreen ignore the custom list. In Custom mode the list is applied in order,
        // and the third material, having no entry, repeats the last one, 3100.
        Assert.Equal(new[] { 3000, 3100, 3100 }, queues(SetRenderingQueue.RenderQueue.Custom, new[] { 3000, 3100 }));
    }

    [Fact]
    public void AMirrorLevelResetsEveryMaterialOfItsUnlitElementsAndTintsOne()
    {
        UnityService<TransientDataManager>.Instance.CurrentLevelInfo = new LevelInfo { LevelNumber = 1, IsMirror = true };
        GameObject go = new GameObject("Unlit");
        WithMaterials(go, "Rock", "Sign");
        Material reset = NewMaterial("Reset");
        Placed<TintMirrorUnlitElements>(go, t =>
        {
            t.resetMaterial = reset;
            t.MaterialIndex = 1;
            t.OverwriteTint = new Vector4(1f, 0.5f, 0f, 1f);
        });

        PlayerLoop.Frame();

        // Every material slot is replaced by the same reset instance, so the tint written for
        // index 1 shows on that shared material.
        Assert.Equal(new[] { reset, reset }, go.renderer.sharedMaterials);
        Assert.Equal(new Vector4(1f, 0.5f, 0f, 1f), reset.GetVector("_echoRGBA"));
    }

    [Fact]
    public void AMirrorLevelTintsItsUnlitElementsAndWaterFromItsCourse()
    {
        string resources = Path.Combine(Path.GetTempPath(), "fx-resources-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(resources);
        // Two courses: level 7 sits in the second, so its tint, water colour and cube map are
        // taken from Courses[1].
        File.WriteAllText(Path.Combine(resources, "GameProgressionCourseSettings.json"), "{\"Courses\": [{\"Levels\": [{\"LevelNumber\": 3}]},"
            + " {\"WaterTint\": [0, 0.5, 1, 1], \"WaterCubeMap\": \"Lake\", \"UnlitElementsTint\": [1, 0, 0, 1], \"Levels\": [{\"LevelNumber\": 7}]}]}");
        string previous = Environment.GetEnvironmentVariable("RESOURCES_PATH");
        // RESOURCES_PATH points the config loader at the temporary folder for the LoadConfig call
        // below.
        Environment.SetEnvironmentVariable("RESOURCES_PATH", resources);
        GameProgressionMapSettings settings = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance;
        try
        {
            settings.LoadConfig();
            UnityService<TransientDataManager>.Instance.CurrentLevelInfo = new LevelInfo { LevelNumber = 7, IsMirror = true };
            GameObject unlit = new GameObject("Unlit");
            WithMaterials(unlit, "Rock");
            unlit.AddComponent<TintMirrorUnlitElements>();
            GameObject water = new GameObject("Water");
            WithMaterials(water, "Shore", "Lake");
            water.AddComponent<TintMirrorWater>().MaterialIndex = 1;

            PlayerLoop.Frame();

            Assert.Equal(new Vector4(1f, 0f, 0f, 1f), unlit.renderer.sharedMaterial.GetVector("_echoRGBA"));
            Material lake = water.renderer.sharedMaterials[1];
            Assert.Equal(new Vector4(0f, 0.5f, 1f, 1f), lake.GetVector("_WaterColor"));
            Assert.Same(settings.Courses[1].WaterCubeMap, lake.GetTexture("_CubeMap"));
            // Only the material at MaterialIndex 1 receives the water colour and cube map; the
            // shore material at index 0 gets none.
            Assert.Null(water.renderer.sharedMaterials[0].GetTexture("_CubeMap"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("RESOURCES_PATH", previous);
            PlayerLoop.Reset();
            // Reloads the config after the path is restored, so later tests see the normal course
            // settings again.
            settings.LoadConfig();
            Directory.Delete(resources, true);
        }
    }

    [Fact]
    public void AnEffectPlaysAfterItsDelayThenRepeats()
    {
        GameObject go = new GameObject("Fx");
        ParticleSystem particles = go.AddComponent<ParticleSystem>();
        Placed<PlayFXOnSpecificDelay>(go, p =>
        {
            p.StartDelay = 1f;
            p.Loop = true;
            p.RepeatDelay = 0.5f;
        });

        PlayerLoop.Run(4, 0.25f);
        // A 1 s start delay: after four frames, or 1 s, nothing plays yet, and the fifth frame
        // starts it.
        Assert.False(particles.isPlaying);
        PlayerLoop.Frame(0.25f);
        Assert.True(particles.isPlaying);
        particles.Stop();
        PlayerLoop.Frame(0.25f);
        // Once stopped, it stays off for one frame and plays again on the next, 0.5 s after the
        // stop, as RepeatDelay sets.
        Assert.False(particles.isPlaying);
        PlayerLoop.Frame(0.25f);
        Assert.True(particles.isPlaying);
    }

    [Fact]
    public void AnEffectPlaysOnlyInsideItsHeightBand()
    {
        GameObject target = new GameObject("Splash");
        ParticleSystem particles = target.AddComponent<ParticleSystem>();
        GameObject go = new GameObject("InRange");
        Placed<PlayFXOnlyInRange>(go, p =>
        {
            p.TargetObject = target;
            p.Y_Pos_Min = 0f;
            p.Y_Pos_Max = 10f;
        });
        // Without a target it switches its own object off, and keeps checking while off.
        GameObject self = new GameObject("Self");
        // This one has no target and no minimum set.
        Placed<PlayFXOnlyInRange>(self, p => p.Y_Pos_Max = 10f);

        go.transform.position = self.transform.position = new Vector3(0f, 5f, 0f);
        PlayerLoop.Frame(0.1f);
        Assert.True(particles.isPlaying);
        Assert.True(target.activeSelf);
        go.transform.position = self.transform.position = new Vector3(0f, 10f, 0f);
        PlayerLoop.Frame(0.1f);
        // The band excludes its maximum: at y = 10 the target stops and is switched off, as is the
        // object without a target.
        Assert.False(particles.isPlaying);
        Assert.False(target.activeSelf);
        Assert.False(self.activeSelf);
        go.transform.position = self.transform.position = new Vector3(0f, 9f, 0f);
        PlayerLoop.Frame(0.1f);
        Assert.True(particles.isPlaying);
        Assert.True(target.activeSelf);
        // Back at y = 9 both are switched on again, so the component keeps checking while its own
        // object is off.
        Assert.True(self.activeSelf);
    }

    [Fact]
    public void AnEffectPlaysAtRandomIntervalsWithinItsBounds()
    {
        GameObject go = new GameObject("Fx");
        ParticleSystem particles = go.AddComponent<ParticleSystem>();
        Placed<PlayFX_RandomDelay>(go, p =>
        {
            p.AwakeMinDelay = 1f;
            p.AwakeMaxDelay = 2f;
            p.MinDelay = 3f;
            p.MaxDelay = 4f;
        });

        // Start, which draws the first delay, runs in the first frame, 0.1 s in.
        PlayerLoop.Run(10, 0.1f);
        Assert.False(particles.isPlaying);
        // The first play comes within 11 more frames, inside the 1 to 2 s awake bounds.
        Assert.True(PlayerLoop.RunUntil(() => particles.isPlaying, 11, 0.1f));
        for (int repeat = 0; repeat < 2; repeat++)
        {
            particles.Stop();
            // After each stop, 2.9 s pass with no play, under the 3 s minimum, and playing resumes
            // by 4 s.
            PlayerLoop.Run(29, 0.1f);
            Assert.False(particles.isPlaying);
            Assert.True(PlayerLoop.RunUntil(() => particles.isPlaying, 11, 0.1f));
        }
    }
}
