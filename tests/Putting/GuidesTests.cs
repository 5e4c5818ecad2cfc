/*
 * Tests for the putting guides and the cup placement: the grid in front of the ball, coloured by
 * height, the fade of a tree that blocks the putting camera, and the choice of hole position by
 * game mode and difficulty. Each test builds the course through Green or Course and checks objects
 * after running PlayerLoop frames. TransientDataManager is a shared service that outlives a test,
 * so Dispose puts back the fields the cup test changes.
 */
using System;
using UnityEngine;
using Xunit;

public class GuidesTests : IDisposable
{
    /// <summary>
    /// PlayerLoop is reset before and after each test, so no frame state or objects carry over from
    /// another test.
    /// </summary>
    public GuidesTests()
    {
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        // Only the three fields the cup test sets are restored here.
        TransientDataManager data = UnityService<TransientDataManager>.Instance;
        data.CurrentLevelInfo = null;
        data.CurrentGameMode = default(TransientDataManager.GameMode);
        data.RandomizeLevelParameters = false;
    }

    /// <summary>
    /// Builds a box collider with the given tag and layer, used both as a mound on the green and as
    /// the tree parts that block the camera.
    /// </summary>
    private static GameObject Ground(string name, string tag, int layer, Vector3 position, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.layer = layer;
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    [Fact]
    public void TheGridIsBuiltForTheDistanceShownInFrontOfTheBallUnderTheCameraColouredByHeightAndHidden()
    {
        Green.Putt(new Vector3(0f, 0f, 176f));
        GridTarget grid = ManagerSingleton<GridTarget>.Instance;
        GridMesh mesh = grid.GetComponentInChildren<GridMesh>();
        CameraController camera = ManagerSingleton<CameraController>.Instance;
        grid.Show();
        Assert.True(grid.gameObject.activeSelf);
        Assert.Same(camera.CachedTransform, grid.transform.parent);
        Assert.Same(mesh.RegularGridSettings[0], mesh.CurrentSetting);
        // GridHeight must be the smallest row count whose span, (rows − 1) × unit height, reaches
        // 4 m: one row fewer falls short.
        Assert.True((mesh.GridHeight - 2) * mesh.UnitSize.y < 4f && (mesh.GridHeight - 1) * mesh.UnitSize.y >= 4f);
        // The grid's centre is expected Offset.x to the camera's right of the ball and Offset.z
        // plus half the grid's depth ahead of it, so its near edge sits Offset.z in front of the
        // ball.
        Vector3 front = Ball.Instance.CachedTransform.position + camera.GetRight() * mesh.Offset.x + camera.GetForward() * (mesh.Offset.z + mesh.GridSize.y / 2f);
        Assert.True((front - grid.transform.position).magnitude < 1e-4f);
        PlayerLoop.Frame();

        // Laid on the green, below the ball: towards LowestColor; over a mound above it: towards HighestColor.
        Mesh built = mesh.GetComponent<MeshFilter>().mesh;
        // On the flat green every vertex sits at world height 0, to three decimals.
        Assert.All(built.vertices, v => Assert.Equal(0f, mesh.transform.TransformPoint(v).y, 3));
        Assert.All(built.colors, c => Assert.True(c.b > 0f && c.r == 0f));
        // The box spans x from 0.01 to 10.01 and rises 0.3 m, so it lies just to one side of the
        // ball and under part of the grid only.
        Ground("Mound", "Green", GameConst.kFloorLayer, new Vector3(5.01f, 0f, 180f), new Vector3(10f, 0.6f, 20f));
        // Show and one frame rebuild the mesh, after which both colours must appear.
        grid.Show();
        PlayerLoop.Frame();
        Assert.Contains(built.colors, c => c.r > 0f && c.b == 0f);
        Assert.Contains(built.colors, c => c.b > 0f && c.r == 0f);

        // Deactivating hides the grid and hands it back from the camera to the level's transform.
        ManagerSingleton<SimulationManager>.Instance.DeactivatePuttingGuides();
        Assert.False(grid.gameObject.activeSelf);
        Assert.Same(ManagerSingleton<LevelManager>.Instance.CachedTransform, grid.transform.parent);

        // Under a metre from the cup it stays hidden; from further than the first setting's 5 m the next one.
        ManagerSingleton<SimulationStats>.Instance.EndPositionThisShot = new Vector3(0f, 0f, 179.5f);
        // The hole info must be refreshed after each new end position, or Show still uses the
        // earlier distance.
        ManagerSingleton<SimulationStats>.Instance.UpdateToHoleInfoThisShot();
        grid.Show();
        Assert.False(grid.gameObject.activeSelf);
        ManagerSingleton<SimulationStats>.Instance.EndPositionThisShot = new Vector3(0f, 0f, 172f);
        ManagerSingleton<SimulationStats>.Instance.UpdateToHoleInfoThisShot();
        grid.Show();
        Assert.Same(mesh.RegularGridSettings[1], mesh.CurrentSetting);

        // A zero distance still builds two rows, so the next build is sized by its distance again.
        mesh.UpdateGridMesh(0f);
        Assert.Equal(2, mesh.GridHeight);
        mesh.UpdateGridMesh(4f);
        Assert.True(mesh.GridHeight > 2);
    }

    [Fact]
    public void WhilePuttingATreeBetweenTheCameraAndTheBallFadesAtMostOnceASecondAndComesBackOnceClear()
    {
        Green.Putt(new Vector3(0f, 0f, 176f));
        Transform camera = ManagerSingleton<CameraController>.Instance.CachedTransform;
        // The putting camera settles behind the ball.
        PlayerLoop.Run(5);
        Transform tree = new GameObject("Tree").transform;
        // Both parents are set to Tree01_LOD here; the next line moves the tree under Group,
        // giving Tree01_LOD, then Group, then Tree.
        new GameObject("Group").transform.parent = tree.parent = new GameObject("Tree01_LOD").transform;
        tree.parent = GameObject.Find("Group").transform;
        Renderer[] parts = new Renderer[3];
        string[] names = { "Main_Tree", "Leaves", "Branches" };
        for (int i = 0; i < 3; i++)
        {
            // Each part is a half-metre box halfway between the settled camera and the ball, so it
            // blocks the line of sight.
            GameObject part = Ground(names[i], "Untagged", 9, Vector3.Lerp(camera.position, Ball.Instance.CachedTransform.position, 0.5f), Vector3.one * 0.5f);
            part.transform.parent = tree;
            parts[i] = part.AddComponent<MeshRenderer>();
            parts[i].sharedMaterial = (Material)Resources.Load("Materials/" + names[i], typeof(Material));
        }
        // The trunk's shader is kept to check that the original shader returns once the tree is
        // clear.
        Shader trunkShader = parts[0].material.shader;
        DetectTreePuttMode fader = ManagerSingleton<SimulationManager>.Instance.PuttingStateMachine.GetComponent<DetectTreePuttMode>();

        // The fade must come within 31 frames, and then to an alpha of 0.4 on all three parts.
        Assert.True(PlayerLoop.RunUntil(() => parts[0].material.color.a < 1f, 31));
        Assert.Equal(0.4f, parts[0].material.color.a, 3);
        Assert.Same(fader.treesShader, parts[0].material.shader);
        Assert.Same(fader.leavesShader, parts[1].material.shader);
        Assert.Equal(0.4f, parts[1].material.color.a, 3);
        Assert.Equal(0.4f, parts[2].material.color.a, 3);

        // Lifting the whole tree 50 m leaves the line of sight clear.
        tree.parent.position += Vector3.up * 50f;
        // After 28 more frames the tree is still faded, so the check does not run every frame;
        // within 3 more it is back at full alpha.
        PlayerLoop.Run(28);
        Assert.Equal(0.4f, parts[0].material.color.a, 3);
        PlayerLoop.Run(3);
        Assert.Equal(1f, parts[0].material.color.a, 3);
        Assert.Equal(1f, parts[1].material.color.a, 3);
        Assert.Same(trunkShader, parts[0].material.shader);
    }

    [Fact]
    public void TheCupIsPlacedFromTheDailyTheVersusPinOrAtRandomForTheDifficultyAndSteppedFromTheDebugPage()
    {
        Course.Build();
        HolePositionManager holes = HolePositionManager.Instance;
        Transform cup = ManagerSingleton<Hole>.Instance.CachedTransform;
        TransientDataManager data = UnityService<TransientDataManager>.Instance;

        // With no level info the cup takes an easy position at the chosen index.
        data.CurrentLevelInfo = null;
        holes.SetHolePlacement();
        Assert.Equal(LevelInfo.HoleDifficulty.Easy, holes.ChosenHoleDifficulty);
        Assert.Equal(holes.EasyHolePositions[holes.ChosenHoleIndex].position, cup.position);
        // Four hard positions: indexes 0 to 3 are valid, which the debug step at the end relies
        // on.
        Assert.Equal(4, holes.HardHolePositions.Count);

        data.CurrentLevelInfo = new LevelInfo { HolePlacementDifficulty = LevelInfo.HoleDifficulty.Medium };
        data.CurrentGameMode = TransientDataManager.GameMode.Daily;
        // In Daily mode the daily's hard difficulty and index 2 win over the level's Medium; names
        // count from 1, so index 2 is Hard3.
        UnityService<DailyManager>.Instance.CurrentDaily = new WWWPlayer.Daily { HoleDifficulty = LevelInfo.HoleDifficulty.Hard, CupPlacementIndex = 2 };
        holes.SetHolePlacement();
        Assert.Equal("Hard3", holes.GetChosenHoleName());
        Assert.Equal(new Vector3(-12f, 0f, 188f), cup.position);

        data.CurrentGameMode = TransientDataManager.GameMode.Versus;
        WWWPlayer.TurnBasedMatch match = new WWWPlayer.TurnBasedMatch();
        // In Versus mode the match's pin, easy at index 1, places the cup.
        match.CustomData.PinPlacement = LevelInfo.HoleDifficulty.Easy;
        match.CustomData.PinPlacementIndex = 1;
        UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch = match;
        holes.SetHolePlacement();
        Assert.Equal(new Vector3(-3f, 0f, 178f), cup.position);

        // With randomizing on, the level's Medium difficulty is used, not the versus pin, and the
        // index is chosen at random.
        data.RandomizeLevelParameters = true;
        holes.SetHolePlacement();
        Assert.Equal(LevelInfo.HoleDifficulty.Medium, holes.ChosenHoleDifficulty);
        Assert.Equal(holes.MediumHolePositions[holes.ChosenHoleIndex].position, cup.position);

        // The debug page's step: the given position and its name, none out of range.
        holes.SetChosenHole(LevelInfo.HoleDifficulty.Hard, 3, holes.HardHolePositions[3].position);
        Assert.Equal("Hard4", holes.GetChosenHoleName());
        Assert.Equal(new Vector3(8f, 0f, 172f), cup.position);
        // Index 4 is past the four hard positions, so the chosen hole has an empty name.
        holes.SetChosenHole(LevelInfo.HoleDifficulty.Hard, 4, Vector3.zero);
        Assert.Equal("", holes.GetChosenHoleName());
    }
}
