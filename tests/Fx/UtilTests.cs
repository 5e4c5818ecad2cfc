/*
 * Exercises the static Util helpers and extension methods on small in-memory objects and
 * hierarchies, and checks bounds, child removal, math, string, list, reflection and hierarchy
 * lookups against worked values. The nested helper types supply inputs for the reflection and
 * filtering checks. Node builds positioned objects, optionally with a unit box mesh. Tests that
 * destroy objects call PlayerLoop.Frame so the end of a frame passes before they check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class UtilTests : IDisposable
{
    /// <summary>
    /// Unknown is -1, so it differs from default(Shape), which is Round; the parse test shows that
    /// the fallback is Unknown and not the zero value.
    /// </summary>
    private enum Shape
    {
        Unknown = -1,
        Round,
        Square
    }

    /// <summary>
    /// Filter keeps this item only when its Size is above the minimum passed in.
    /// </summary>
    private class Item : IFilterable<int>
    {
        public int Size;

        public bool Filter(int minimum)
        {
            return Size > minimum;
        }
    }

    /// <summary>
    /// Declares a private method, so a lookup through a derived type has to reach a base class's
    /// private members.
    /// </summary>
    private class Base
    {
        private void Hidden()
        {
        }
    }

    private class Derived : Base
    {
    }

    /// <summary>
    /// Adds two overloads of Hidden on top of the base one, so a lookup by name alone is ambiguous.
    /// </summary>
    private class Overloaded : Base
    {
        private void Hidden(int times)
        {
        }

        private void Hidden(string name)
        {
        }
    }

    /// <summary>
    /// xUnit makes a new instance for each test, so the loop is reset before and after every test
    /// and no objects or end-of-frame work carry over between tests.
    /// </summary>
    public UtilTests()
    {
        PlayerLoop.Reset();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
    }

    /// <summary>
    /// The position is set in world space after parenting, so the asserts can use world coordinates
    /// directly.
    /// </summary>
    private static GameObject Node(string name, Transform parent, Vector3 position, bool box = false)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        if (box)
        {
            Mesh mesh = new Mesh();
            // The two corner vertices give mesh bounds one unit wide on each axis, centred on the
            // object.
            mesh.vertices = new[] { -0.5f * Vector3.one, 0.5f * Vector3.one };
            mesh.RecalculateBounds();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
        }
        return go;
    }

    [Fact]
    public void BoundsCoverAnObjectOrItsHierarchy()
    {
        GameObject root = Node("Root", null, new Vector3(0f, -2f, 0f));
        GameObject a = Node("A", root.transform, new Vector3(2f, 0f, 0f), true);
        GameObject group = Node("Group", root.transform, new Vector3(0f, 0f, -3f));
        Node("B", group.transform, new Vector3(0f, 1f, -3f), true);

        // A's box has centre (2,0,0) and size 1.
        Assert.Equal(new Bounds(new Vector3(2f, 0f, 0f), Vector3.one), Util.GetBounds(a));
        // Worked: A spans x 1.5..2.5 and z -0.5..0.5, and B spans x -0.5..0.5, y 0.5..1.5 and z
        // -3.5..-2.5, which gives x size 3 and z size 4. The y size of 3.5 runs from the root's
        // own position at -2 up to B's top at 1.5, so GetSize includes the root position and
        // EncapsulateAllBounds does not.
        Assert.Equal(new Vector3(3f, 3.5f, 4f), Util.GetSize(root));
        // Only the two boxes count here: y runs from -0.5 to 1.5, which gives size 2 and centre
        // 0.5.
        Assert.Equal(new Bounds(new Vector3(1f, 0.5f, -1.5f), new Vector3(3f, 2f, 4f)), Util.EncapsulateAllBounds(root));
    }

    [Fact]
    public void RemovedChildrenLeaveAtOnceAndAreDestroyedAtTheEndOfTheFrame()
    {
        GameObject root = new GameObject("Root");
        GameObject child = Node("Child", root.transform, Vector3.zero);
        Node("Other", root.transform, Vector3.zero);

        Util.RemoveChildren(root.transform);
        // The children are detached at once, but the old child object still exists until the frame
        // ends.
        Assert.Equal(0, root.transform.childCount);
        Assert.True(child);
        PlayerLoop.Frame();
        Assert.False(child);
    }

    [Fact]
    public void SignedAngleRemapAndRandomElement()
    {
        // From forward to right about up is +90 degrees; swapping the first two arguments flips
        // the sign.
        Assert.Equal(90f, Util.AngleSigned(Vector3.forward, Vector3.right, Vector3.up), 3);
        Assert.Equal(-90f, Util.AngleSigned(Vector3.right, Vector3.forward, Vector3.up), 3);
        // 5 is halfway through 0..10, so the result is halfway through 100..200; 20 lies outside
        // the source range and is clamped to 200.
        Assert.Equal(150f, Util.Remap(5f, 0f, 10f, 100f, 200f));
        Assert.Equal(200f, Util.Remap(20f, 0f, 10f, 100f, 200f));
        // Empty and null inputs return null instead of throwing.
        Assert.Null(Util.RandomOnList<string>(new string[0]));
        Assert.Null(Util.RandomOnEnumerable<string>(null));
        Assert.Contains(Util.RandomOnList(new[] { "a", "b" }), new[] { "a", "b" });
        Assert.Contains(Util.RandomOnEnumerable(new List<int> { 4, 5 }), new[] { 4, 5 });
    }

    [Fact]
    public void StringAndListHelpers()
    {
        // A run of capitals stays together as one word, and only the first letter is raised.
        Assert.Equal("My HTML Value", Util.ToSpaceUpperCamelCase("myHTMLValue"));
        Assert.Equal("dRIVER", Util.LowercaseFirst("DRIVER"));
        Assert.Equal("", Util.UppercaseFirst(null));
        // Counts are ignored: {1,1,2} and {2,1} hold the same values, so they compare equal.
        Assert.True(Util.AreListsEqualNonOrder(new List<int> { 1, 1, 2 }, new List<int> { 2, 1 }));
        Assert.False(Util.AreListsEqualNonOrder(new List<int> { 1, 2 }, new List<int> { 1, 3 }));
        Assert.True(new[] { 1, 2 }.NullRespectingSequenceEqual(new List<int> { 1, 2 }));
        // A name that is not a member falls back to Unknown.
        Assert.Equal(Shape.Square, Util.ParseEnumOrDefault<Shape>("Square"));
        Assert.Equal(Shape.Unknown, Util.ParseEnumOrDefault<Shape>("Triangle"));

        List<int> unique = new List<int> { 1 };
        // Both values already in the list and repeats within the input are skipped.
        unique.AddRangeUnique(new[] { 1, 2, 2, 3 });
        Assert.Equal(new[] { 1, 2, 3 }, unique);

        Item big = new Item { Size = 5 };
        // Filterable items are kept only when Filter(2) is true, so Size 1 is dropped; items that
        // are not IFilterable, such as the string below, are kept as they are.
        IList kept = new List<Item> { new Item { Size = 1 }, big }.Filter(2);
        Assert.Equal(new object[] { big }, kept);
        Assert.Equal(new object[] { "x" }, new List<string> { "x" }.Filter(2));
    }

    [Fact]
    public void FirstAvailableIndexFindsTheMissingValueAlsoAmongRepeatedOnes()
    {
        // Returns the smallest non-negative value missing from the list, or -1 when every value
        // from 0 to Count-1 is present.
        Assert.Equal(2, Util.FirstAvailableIndex(new List<int> { 3, 0, 1 }));
        Assert.Equal(-1, Util.FirstAvailableIndex(new List<int> { 2, 0, 1 }));
        // The call runs on a worker with a five-second wait, so a call that never returns on
        // repeated values fails the test instead of hanging it.
        Task<int> repeated = Task.Run(() => Util.FirstAvailableIndex(new List<int> { 0, 0, 2 }));
        Assert.True(repeated.Wait(5000));
        Assert.Equal(1, repeated.Result);
    }

    [Fact]
    public void ReflectionAndHierarchyLookUps()
    {
        // A private method declared on the base class is found through the derived type.
        Assert.Equal("Hidden", Util.GetMethod<Derived>("Hidden").Name);
        Assert.Null(Util.GetMethod<Derived>("Missing"));
        // With more than one method named Hidden reachable from Overloaded, the lookup gives null.
        Assert.Null(Util.GetMethod<Overloaded>("Hidden"));

        GameObject root = new GameObject("Root");
        GameObject mid = Node("Mid", root.transform, Vector3.zero);
        GameObject deep = Node("Deep", mid.transform, Vector3.zero);
        GameObject off = Node("Off", root.transform, Vector3.zero);
        GameObject offChild = Node("OffChild", off.transform, Vector3.zero);
        off.SetActive(false);

        Assert.Same(deep.transform, Util.FindChildRecursive(root.transform, "Deep"));
        Assert.Null(Util.FindChildRecursive(root.transform, "Nowhere"));
        // When a root is passed, the path starts with that root's own name.
        Assert.Equal("Root/Mid/Deep", Util.GetTransformPath(deep.transform));
        Assert.Equal("Mid/Deep", Util.GetTransformPath(deep.transform, mid.transform));
        // With these arguments the inactive Off branch is left out and grandchildren are included,
        // in depth-first order.
        Assert.Equal(new[] { mid, deep }, root.UGetChildren(false, true));
        Assert.Equal(new[] { mid, deep, off, offChild }, root.UGetChildren(true, true));
        // The default call lists only direct children, inactive ones included.
        Assert.Equal(new[] { mid, off }, root.UGetChildren());

        ParticleSystem particles = deep.UGetOrAddComponent<ParticleSystem>();
        // A second call returns the component that the first call added.
        Assert.Same(particles, deep.UGetOrAddComponent<ParticleSystem>());
        // The removal reaches the grandchild, and the component is gone only after the frame ends.
        Util.RemoveComponentsOfType<ParticleSystem>(root, true);
        PlayerLoop.Frame();
        Assert.Null(deep.GetComponent<ParticleSystem>());
    }
}
