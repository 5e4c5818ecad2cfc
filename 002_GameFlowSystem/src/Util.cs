/*
 * Static helpers for Unity objects and collections. They cover destroying objects in both edit and
 * play mode, measuring render bounds, changing visibility, colour and alpha across renderer
 * hierarchies, walking and naming transform hierarchies, reflection lookups, string casing, and
 * list utilities. Several helpers call one another: RemoveChildren and RemoveComponentsOfType go
 * through SafeDestroy, and GetBounds falls back to recursing over children.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;


public static class Util {
  const string kLogPrefix = "GEMLOG: ";

  /// <summary>
  /// Destroy is deferred to the end of the frame and is not allowed outside play mode, so
  /// DestroyImmediate is used in the editor.
  /// </summary>
  public static void SafeDestroy(UnityEngine.Object objectToDestroy) {
    if (UnityEngine.Application.isPlaying) {
      UnityEngine.Object.Destroy(objectToDestroy);
    } else {
      UnityEngine.Object.DestroyImmediate(objectToDestroy);
    }
  }

  public static void RemoveChildren(Transform parent) {
    // The children are collected first, because detaching a child while enumerating the parent's
    // transform would change the sequence being walked.
    List<Transform> children = new List<Transform>();
    foreach (Transform child in parent) {
      children.Add(child);
    }
    
    foreach (Transform child in children) {
      // The child is detached so the parent's childCount drops at once, even though Destroy only
      // takes effect later.
      child.parent = null;
      Util.SafeDestroy(child.gameObject);
    }
  }

  public static Vector3 GetSize(GameObject gameObject) {
    return GetBounds(gameObject).size;
  }


  public static Bounds GetBounds(GameObject gameObject) {
    Bounds bounds = GetRenderBounds(gameObject);

    // A zero x extent means there is no renderer here, or the renderer is flat in x. The bounds
    // are then rebuilt starting at the object's position with zero size, so that position is
    // always inside the result. Each child adds its own renderer bounds, or recurses when it has
    // no renderer.
    if (bounds.extents.x == 0) {
      bounds = new Bounds(gameObject.transform.position, Vector3.zero);
      foreach (Transform child in gameObject.transform) {
        Renderer childRender;
        childRender = child.GetComponent<Renderer>();

        if (childRender) {
          bounds.Encapsulate(childRender.bounds);
        } else {
          bounds.Encapsulate(GetBounds(child.gameObject));
        }
      }
    }

    return bounds;
  }


  private static Bounds GetRenderBounds(GameObject gameObject) {
    Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
    Renderer renderer = gameObject.GetComponent<Renderer>();
    if (renderer != null) {
      return renderer.bounds;
    }
    
    return bounds;
  }
  
  /// <summary>
  /// Unlike GetBounds, the first renderer found seeds the bounds, so the object's origin is not
  /// forced inside. With no renderers the result is a zero-size Bounds at the world origin.
  /// </summary>
  public static Bounds EncapsulateAllBounds(GameObject gameObject) {
    bool boundsCreated = false;
    Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
    
    Bounds bounds = new Bounds();
    foreach (Renderer render in renderers) {
      if (!boundsCreated) {
        bounds = new Bounds(render.bounds.center, render.bounds.size);
        boundsCreated = true;
      } else {
        bounds.Encapsulate(render.bounds);
      }
    }
    
    return bounds;
  }

  //compares 2 lists for equality
  public static bool AreListsEqualNonOrder<T>(List<T> a, List<T> b) {
    if (a == null && b == null) {
      return true;
    }
    
    if ((a == null) || (b == null)) {
      return false;
    }
    
    // Compares the two lists as sets. Duplicates are ignored, so [1,1,2] and [1,2,2] count as
    // equal.
    return !(a.Except(b).Union(b.Except(a))).Any();
  }

  public static void SetVisible(GameObject go, bool visible) {
    Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
    foreach(Renderer render in renderers) {
      render.enabled = visible;
    }
  }

  public static void SetAlpha(GameObject obj, float alpha) {
    Component[] renderers = obj.GetComponentsInChildren(typeof(Renderer));
    foreach (Renderer renderer in renderers) {
      Color color;
      // Reading renderer.materials makes per-renderer material instances, so only this object's
      // copies are tinted and shared materials stay unchanged.
      foreach (Material mat in renderer.materials) {
        color = mat.color;
        color.a = alpha;
        mat.color = color;
      }
    }
  }
  
  public static void TweenAlphas(GameObject obj, float duration, float alpha) {  
    Component[] renderers = obj.GetComponentsInChildren(typeof(Renderer));
    foreach (Renderer renderer in renderers) {
      TweenAlpha.Begin( renderer.gameObject, duration, alpha );
    }
  }
  /// <summary>
  /// Apply asolute color to material of renderList
  /// </summary>
  internal static void SetColor(GameObject gameObject, Color overlayColor) {
    Component[] renderers = gameObject.GetComponentsInChildren(typeof(Renderer));
    foreach (Renderer renderer in renderers) {
      foreach (Material mat in renderer.materials) {
        mat.color = overlayColor;
      }
    }
  }

  public static T RandomOnList<T>(IList<T> collection) {
    if (collection != null && collection.Count > 0) {
      // The integer form of Random.Range excludes its maximum, so the index always falls within
      // 0..Count-1. A null or empty collection gives default(T).
      return collection[UnityEngine.Random.Range(0, collection.Count)];
    }
    
    return default(T);
  }
  
  public static T RandomOnEnumerable<T>(IEnumerable<T> collection) {
    // The sequence is enumerated up to three times (two Count calls and one ElementAt), so it
    // should give the same items on every pass.
    if (collection != null && collection.Count() > 0) {
      return collection.ElementAt(UnityEngine.Random.Range(0, collection.Count()));
    }
    
    return default(T);
  }
  
  /// <summary>
  /// Returns an angle from -180 to 180 degrees, with its sign taken from the side of n that v1×v2
  /// points to. For example, v1 = x, v2 = y and n = z gives atan2(1, 0) = 90.
  /// </summary>
  public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n) {
    return Mathf.Atan2(
      Vector3.Dot(n, Vector3.Cross(v1, v2)),
      Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
  }

  public static string TicksToSecondsString(long t) {
    // There are 10,000,000 ticks per second, so 15000000 formats as "1.500000 sec"; the decimal
    // separator follows the current culture.
    return String.Format("{0:0.000000} sec", t / (float) TimeSpan.TicksPerSecond);
  }

	public static void Log(object message) {
    UnityEngine.Debug.Log(kLogPrefix + message);
	}

  public static bool IsSubclassOf(Type subclass, Type of) {
    return subclass.IsSubclassOf(of);
  }
	/// <summary>
	/// Returns true for every input, so IsEditorSceneObject reduces to "not playing".
	/// </summary>
	public static bool IsSceneObject(GameObject gameObject) {
		return true;
	}
	public static bool NullRespectingSequenceEqual<T>(this IEnumerable<T> first, IEnumerable<T> second) {
		if (first == null && second == null) return true;
		if (first == null || second == null) return false;
		return first.SequenceEqual(second);
	}

	public static string UppercaseFirst(string s) {
		if (string.IsNullOrEmpty(s))
			return string.Empty;
		char[] a = s.ToCharArray();
		a[0] = char.ToUpper(a[0]);
		return new string(a);
	}

	public static string LowercaseFirst(string s) {
		if (string.IsNullOrEmpty(s))
			return string.Empty;
		char[] a = s.ToCharArray();
		a[0] = char.ToLower(a[0]);
		return new string(a);
	}

	/// <summary>
	/// Binary search over the distinct sorted values for a gap between two present values,
	/// returning the first missing number it finds. For example, [4,0,1,3] sorts to [0,1,3,4]:
	/// point 1 has no gap on the left, then the right half narrows to start 1, point 2, where 3-1
	/// &gt; 1 returns 2. It returns -1 when the values are consecutive or there are fewer than two
	/// of them. Numbers below the smallest value are never returned.
	/// </summary>
	public static int FirstAvailableIndex(List<int> arr) {
		List<int> sortedArray = arr.Distinct().ToList();
		sortedArray.Sort();
		
		var start = 0;
		var finish = sortedArray.Count - 1;
		var point = (start + finish) / 2;
		
		while (start < finish) {
			if (sortedArray[point] - sortedArray[start] != point - start) {
				if (point - start == 1 && sortedArray[point] - sortedArray[start] > 1) return sortedArray[point] - 1;
				
				finish = point;
			} else if (sortedArray[finish] - sortedArray[point] != finish - point) {
				if (finish - point == 1 && sortedArray[finish] - sortedArray[point] > 1) return sortedArray[point] + 1;
				
				start = point;
			} else return -1;
			
			point = (start + finish) / 2;
		}
		
		return -1;
	}
	
	public static string ToSpaceUpperCamelCase(string s) {
		s = UppercaseFirst(s);
		// Inserts a space before an uppercase letter that follows a lowercase one, or before a
		// non-initial uppercase letter followed by a lowercase one. For example, "myHTTPServer"
		// becomes "My HTTP Server".
		s = Regex.Replace(s,
											@"((?<=\p{Ll})\p{Lu})|((?!\A)\p{Lu}(?>\p{Ll}))",
											" $0");
		return s;
	}

	public static bool IsEditorSceneObject(GameObject gameObject) {
		return !Application.isPlaying && IsSceneObject(gameObject);
	}

	public static T ParseEnumOrDefault<T>(string value) { 
		// The name check is case-sensitive, although Enum.Parse below ignores case. An unknown
		// name returns the value of the first public static field that GetFields reports on T.
		if (!Enum.GetNames(typeof(T)).Contains(value)) {
			return (T)typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)[0].GetValue(null);
		}
	
		return (T)Enum.Parse(typeof(T), value, true);
	}

	public static MethodInfo GetMethod<T>(string methodName) {
		return GetMethod(typeof(T), methodName);
	}
	
	public static MethodInfo GetMethod(Type type, string methodName) {
		var currentType = type;
	
		MethodInfo methodInfo = null;
		
		// Type.GetMethod with Instance binding does not return private methods declared on base
		// types, so the loop climbs BaseType until a match is found. Any exception other than
		// ambiguity is swallowed, and the search moves on to the base type.
		while (currentType != null) {
			try {
				methodInfo = currentType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if (methodInfo != null) {
					break;
				}
			}
			catch (AmbiguousMatchException) {
				// Overloads with this name: the name alone can't choose one, and a base type's
				// method would be the wrong one.
				Debug.LogError("Method '" + methodName + "' is ambiguous on " + currentType);
				return null;
			}
			catch (Exception) {
	
			}
			
			currentType = currentType.BaseType;
		}
		
		if (methodInfo == null) {
			Debug.LogError("Could not find method '" + methodName + "' on " + type);
		}
	
		return methodInfo;
	}

	/// <summary>
	/// Depth-first and pre-order: t itself is checked first, and the first match found in child
	/// order is returned.
	/// </summary>
	public static Transform FindChildRecursive(Transform t, string name) {
		if (t.name == name) return t;
	
		int childCount = t.childCount;
		for (int i = 0; i < childCount; i++) {
			var result = FindChildRecursive(t.GetChild(i), name);
			if (result != null) {
				return result;
			}
		}
	
		return null;
	}

	/// <summary>
	/// For C under B under root A, with no toParent, the path "/A/B/C" loses its leading slash to
	/// give "A/B/C". With toParent = A, the loop stops below A and returns "A/B/C". If toParent is
	/// not an ancestor, the walk goes up to the root and toParent's name is still prefixed.
	/// </summary>
	public static string GetTransformPath(Transform child, Transform toParent = null) {
		string path = "/" + child.name;
	
		while (child.parent != null && child.parent != toParent) {
			child = child.parent;
			path = "/" + child.name + path;
		}
	
		if(toParent != null) return toParent.name + path;
	
		return path.Substring(1);
	}

	public static List<GameObject> UGetChildren(this GameObject go, bool includeInactive = true, bool recursive = false) {
		List<GameObject> result = new List<GameObject>();
		if (go == null) {
			return result;
		}
	
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) {
			Transform childTransform = t.GetChild(i);
			if (childTransform != t && childTransform.gameObject != null) {
				// Uses activeSelf, so a child that is inactive itself is skipped together with its
				// whole subtree when includeInactive is false.
				if (includeInactive || childTransform.gameObject.activeSelf) {
					result.Add(childTransform.gameObject);
					if (recursive) {
						result.AddRange(childTransform.gameObject.UGetChildren(includeInactive, recursive));
					}
				}
			}
		}
	
		return result;
	}

	public static void RemoveComponentsOfType<T>(GameObject gameObject, bool includeChildren = false, bool includeInactive = false) where T : Component {
		T[] components;
		if (includeChildren) {
			components = gameObject.GetComponentsInChildren<T>(includeInactive);
		} else {
			components = gameObject.GetComponents<T>();
		}
	
		foreach (T t in components) {
			Util.SafeDestroy(t);
		}
	}
	
	public static IList Filter<T>(this IList iList, T filter) {
		// The runtime list type must be generic. When its element type implements IFilterable<T>,
		// the matching items are returned as a List<IFilterable<T>>. Otherwise an unfiltered
		// ArrayList copy is returned.
		Type genericType = iList.GetType().GetGenericArguments()[0];
		if (typeof(IFilterable<T>).IsAssignableFrom(genericType)) {
			var convertedList = System.Collections.ArrayList.Adapter(iList).Cast<IFilterable<T>>();
			
			return convertedList.Where(i => i.Filter(filter)).ToList();
		}
		else {
			return new ArrayList(iList);
		}
	}

	public static T UGetOrAddComponent<T>(this GameObject obj) where T : Component {
		T result = default(T);
		var comps = obj.GetComponents<T>();
		if (comps.Length == 0) {
			result = obj.AddComponent<T>();
		}
		else {
			// If several components of type T exist, the first one GetComponents returns is used.
			result = comps[0];
		}
	
		return result;
	}

	//this is not a property on type, because we could not find one in c#
	public static bool IsAssignableFrom(Type baseType, Type type) {
		return baseType.IsAssignableFrom(type);
	}

	public static float Remap(float value, float sourceMin, float sourceMax, float targetMin, float targetMax) {
		// InverseLerp and Lerp both clamp, so the result stays within the target range. For
		// example, 5 in 0..10 mapped to 100..200 gives 150, and 20 gives 200.
		return Mathf.Lerp(targetMin, targetMax, Mathf.InverseLerp(sourceMin, sourceMax, value));
	}

	public static void AddUnique<T>(this List<T> list, T item) {
		if (!list.Contains(item)) {
			list.Add(item);
		}
	}
	
	public static void AddRangeUnique<T>(this List<T> list, IEnumerable<T> listToAdd) {
		// Each AddUnique check also skips items repeated within listToAdd. Count and ElementAt are
		// evaluated on every pass, which re-enumerates a non-list sequence.
		for (int i = 0; i < listToAdd.Count(); i++) {
			list.AddUnique(listToAdd.ElementAt(i));
		}
	}
}
