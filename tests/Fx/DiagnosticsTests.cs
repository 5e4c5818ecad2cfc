// TerrainDebug's calls are compiled only where one of its symbols is defined, as in the editor.
#define TERRAIN_DEBUG_ON
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DiagnosticsTests : IDisposable
{
    public DiagnosticsTests()
    {
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
    }

    /// <summary>
    /// Reads a private static list of TerrainDebug by reflection. The live list is returned, so
    /// clearing it clears TerrainDebug's own collected data.
    /// </summary>
    private static List<T> Collected<T>(string field)
    {
        return (List<T>)typeof(TerrainDebug).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    [Fact]
    public void TerrainDiagnosticsCollectUnknownTrianglesInWorldSpaceAndEachColourOnceWhileOn()
    {
        // These lists are static and outlive each test, so they are emptied before anything is
        // collected.
        Collected<Vector3>("_unknownVertices").Clear();
        Collected<Color32>("_unknownColor").Clear();
        SimulationManager simulation = new GameObject("Simulation").AddComponent<SimulationManager>();
        // Collection happens only while DebugTerrain is on. The vertex added after it is switched
        // off is absent from the result.
        simulation.DebugTerrain = true;
        Transform terrain = new GameObject("Terrain").transform;
        // Vertices are stored in world space through this transform: zero, right and forward
        // become (10,0,0), (11,0,0) and (10,0,1).
        terrain.position = new Vector3(10f, 0f, 0f);
        Color32 sand = new Color32(200, 180, 0, 255), mud = new Color32(90, 60, 0, 255);

        TerrainDebug.SetTransform(terrain);
        TerrainDebug.AddUnknownVertex(Vector3.zero, Vector3.right, Vector3.forward);
        // Sand is passed twice and mud again in the next call, yet each colour is kept once, in
        // first-seen order.
        TerrainDebug.AddUnknownColor(new[] { sand, mud, sand });
        TerrainDebug.AddUnknownColor(new[] { mud });
        // Drawing leaves the collected lists in place; the assertions read them afterwards.
        TerrainDebug.DrawUnknownVertices();
        simulation.DebugTerrain = false;
        TerrainDebug.AddUnknownVertex(Vector3.zero, Vector3.up, Vector3.one);

        Assert.Equal(new[] { new Vector3(10f, 0f, 0f), new Vector3(11f, 0f, 0f), new Vector3(10f, 0f, 1f) }, Collected<Vector3>("_unknownVertices"));
        Assert.Equal(new[] { sand, mud }, Collected<Color32>("_unknownColor"));
    }

    [Fact]
    public void SpaceInThePlaygroundStopsTheBall()
    {
        Course.Load();
        GameObject.Find("Fairway").AddComponent<TerrainPlayground>();
        PlayerLoop.Frame();
        Ball ball = Ball.Instance;
        ball.Shot(new Vector3(0f, 10f, 30f), ball.RawPosition + 60f * Vector3.forward, 0f, 0f, false);
        // After three frames the shot ball is still moving, so the stop below is caused by the key
        // press.
        PlayerLoop.Run(3);
        Assert.True(ball.IsMoving());

        PlayerLoop.PressKey(KeyCode.Space);
        PlayerLoop.Frame();

        Assert.False(ball.IsMoving());
        Assert.Equal(Vector3.zero, ball.Velocity);
    }

    [Fact]
    public void TheOnScreenConsoleShowsEachLogLine()
    {
        GameObject console = new GameObject("Console");
        UILabel label = console.AddComponent<UILabel>();
        console.AddComponent<DisplayDebug>();
        // A frame runs before anything is logged, so the component is live when the lines arrive.
        PlayerLoop.Frame(1f);

        Debug.LogWarning("low fuel");
        // The label shows only the latest line as a count, the message and the log type, then a
        // newline; the second log replaces the first.
        Assert.Equal("1 low fuel Warning\n", label.text);
        Debug.Log("refuelled");
        Assert.Equal("1 refuelled Log\n", label.text);
    }

    [Fact]
    public void AMeshIsExportedAsAnObjFileInThePersistentDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "fx-export-" + Guid.NewGuid().ToString("N"));
        string previous = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        try
        {
            GameObject rock = new GameObject("Rock");
            Mesh mesh = new Mesh();
            mesh.vertices = new[] { Vector3.zero, new Vector3(0.5f, 0f, 0f), Vector3.up };
            mesh.normals = new[] { Vector3.back, Vector3.back, Vector3.back };
            mesh.uv = new[] { Vector2.zero, Vector2.right, Vector2.up };
            mesh.triangles = new[] { 0, 2, 1 };
            rock.AddComponent<MeshFilter>().sharedMesh = mesh;
            rock.AddComponent<MeshRenderer>().sharedMaterial = (Material)Resources.Load("Fx/Stone", typeof(Material));

            // A device whose numbers use a decimal comma still writes the file's points.
            CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // A culture whose decimal separator is a comma. The expected file still has "0.5", so
            // the exporter writes points whatever the current culture is.
            comma.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture = comma;
            rock.AddComponent<MeshExporter>().ExportMesh();
            CultureInfo.CurrentCulture = culture;

            // Face indices are one-based, so triangle 0, 2, 1 becomes f 1/1/1 3/3/3 2/2/2, and the
            // material is named after the loaded Stone asset.
            Assert.Equal("g Rock\nv 0 0 0\nv 0.5 0 0\nv 0 1 0\n\nvn 0 0 -1\nvn 0 0 -1\nvn 0 0 -1\n\nvt 0 0\nvt 1 0\nvt 0 1\n"
                + "\nusemtl Stone\nusemap Stone\nf 1/1/1 3/3/3 2/2/2\n", File.ReadAllText(Path.Combine(folder, "Rock.obj")));
        }
        finally
        {
            // The finally block restores the variable and removes the folder even when an
            // assertion fails.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", previous);
            Directory.Delete(folder, true);
        }
    }
}
