/*
 * Stateless extension helpers over Unity types and generic lists: local-position getters and
 * setters, rect and circle conversions, child lookup and layer setting, 2D rotation and angles,
 * and lists used as queues, stacks or sets. Several build on each other: LocalXY on GetXY,
 * SetLocalZ on LocalXY and ToXYN, Rotate on ToXY0 and GetXY, ToReverseArray on Backward, Pop on
 * Last. Vectors, rects and quaternions are structs, so those helpers return new values and the
 * caller's copy changes only when the result is assigned back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using Random = UnityEngine.Random;

public static class Extension {
  /// <summary>
  /// Copies every entry of other into self; keys present in both end up with other's value.
  /// </summary>
  public static void CopyMergeFrom(this Hashtable self, Hashtable other) {
    foreach (var key in other.Keys) {
      self[key] = other[key];
    }
  }
  public static bool Equal(this Color self, Color other) {
    // Compares the four components exactly, with no tolerance.
    return self.r == other.r && self.g == other.g && self.b == other.b && self.a == other.a;
  }
  public static Rect ToRect(this BoxCollider self) {
    // Uses only the collider's own center and size, so the rect is in the object's local space;
    // center (1,2) and size (4,6) give Rect(-1,-1,4,6), and z is dropped.
    return new Rect(self.center.x - self.size.x / 2.0F, self.center.y - self.size.y / 2.0F, self.size.x, self.size.y);
  }
  public static Rect ToRectWithLocalXY(this BoxCollider self) {
    // Same rect shifted by the object's local x and y; with local position (10,0) the example
    // above becomes (9,-1,4,6).
    var d = self.gameObject.LocalXY();
    return new Rect(self.center.x - self.size.x / 2.0F + d.x, self.center.y - self.size.y / 2.0F + d.y, self.size.x, self.size.y);
  }

  public static int SetLayerRecursively(this GameObject self, string layer_name) {
    // LayerMask.NameToLayer returns -1 for an unknown name, and that value is passed on as the
    // layer.
    return SetLayerRecursively(self, LayerMask.NameToLayer(layer_name));
  }
  public static int SetLayerRecursively(this GameObject self, int layer) {
    // GetComponentsInChildren with true includes self and inactive descendants, so the whole
    // hierarchy is changed.
    foreach (Transform child in self.GetComponentsInChildren<Transform>(true)) {
      child.gameObject.layer = layer;
    }
    return layer;
  }

  /// <summary>
  /// Searches direct children only, while GetChild searches the whole active hierarchy.
  /// </summary>
  public static GameObject GetChild1Depth(this GameObject self, string name) {
    return self.transform.GetChild1Depth(name);
  }
  public static T GetChildComponent<T> (this GameObject self, string name) where T : MonoBehaviour {
    var go = self.GetChild(name);
    // Returns null when no object with that name is found.
    if (go == null) return null;
    return go.GetComponent<T>();
  }
  public static GameObject GetChild(this GameObject self, string name) {
    return self.transform.GetChild(name);
  }
  public static float LocalDegreeZ(this GameObject go) {
    return go.transform.localRotation.eulerAngles.z;
  }

  public static Vector2 LocalXY(this GameObject go) {
    return go.transform.localPosition.GetXY();
  }
  public static Vector3 LocalXY0(this GameObject go) {
    return go.transform.localPosition.GetXY0();
  }
  public static Vector3 LocalXYZ(this GameObject go) {
    return go.transform.localPosition;
  }
  public static float LocalX(this GameObject go) {
    return go.transform.localPosition.x;
  }
  public static float LocalY(this GameObject go) {
    return go.transform.localPosition.y;
  }
  public static void SetLocalX(this GameObject go, float x) {
    go.transform.localPosition = new Vector3(x, go.transform.localPosition.y, go.transform.localPosition.z);
  }
  public static void SetLocalY(this GameObject go, float y) {
    go.transform.localPosition = new Vector3(go.transform.localPosition.x, y, go.transform.localPosition.z);
  }

  public static float LocalZ(this GameObject go) {
    return go.transform.localPosition.z;
  }
  public static void SetLocalZ(this GameObject go, float z) {
    go.transform.localPosition = go.LocalXY().ToXYN(z);
  }

  public static Vector3 GlobalXYZ(this GameObject go) {
    return go.transform.position;
  }

  public static Quaternion AddEulerZ(this Quaternion self, float amount) {
    return Quaternion.Euler(self.eulerAngles.x, self.eulerAngles.y, self.eulerAngles.z + amount);
  }

  public static Rect ToRect(this Bounds self) {
    return new Rect(self.min.x, self.min.y, self.size.x, self.size.y);
  }
  public static Circle2D ToCircle2D(this Bounds self) {
    // Radius is extents.x alone, so bounds of size (4,2) give a circle of radius 2.
    return new Circle2D(self.center.GetXY(), self.extents.x);
  }

  public static Rect Scale(this Rect self, Vector2 v) {
    // Scales origin and size alike: (1,1,2,2) scaled by (2,3) gives (2,3,4,6).
    return new Rect(self.xMin * v.x, self.yMin * v.y, self.width * v.x, self.height * v.y);
  }
  public static Vector2 RandomPoint(this Rect self) {
    // The float Random.Range includes both ends, so the point can land on the rect's edges.
    return new Vector2(Random.Range(0.0f, self.width) + self.x, Random.Range(0.0f, self.height) + self.y);
  }
  /// <summary>
  /// Uses strict comparisons, so rects that only touch count as overlapping; (0,0,1,1) and
  /// (1,0,1,1) return true.
  /// </summary>
  public static bool Overlay(this Rect self, Rect other) {
    if (self.xMax < other.x) {
      return false;
    }
    if (self.yMax < other.y) {
      return false;
    }
    if (self.x > other.xMax) {
      return false;
    }
    if (self.y > other.yMax) {
      return false;
    }
    return true;
  }
  public static Circle2D ToCircle2d(this Rect self) {
    // Radius comes from width only; height is ignored.
    return new Circle2D(self.center, self.width / 2);
  }
  /// <summary>
  /// Corners assume y grows upward: LT is (x, yMax) and LB is (x, y).
  /// </summary>
  public static Vector2 LT(this Rect self) {
    return new Vector2(self.x, self.yMax);
  } 
  public static Vector2 RT(this Rect self) {
    return new Vector2(self.xMax, self.yMax);
  } 
  public static Vector2 LB(this Rect self) {
    return new Vector2(self.x, self.y);
  } 
  public static Vector2 RB(this Rect self) {
    return new Vector2(self.xMax, self.y);
  } 

  public static void DestroyChildren1Depth(this Transform self) {
    // Children are copied to an array first because DestroyImmediate removes each child at once
    // and shifts the indices a live loop would use.
    Transform[] children = self.GetChildren1Depth();
    foreach (Transform child in children) {
      Object.DestroyImmediate(child.gameObject);
    }
  }
  public static Transform[] GetChildren1Depth(this Transform self) {
    Transform[] children = new Transform[self.childCount];
    for (var i = 0; i < self.childCount; i++) {
      children[i] = self.GetChild(i);
    }
    return children;
  }
  public static GameObject GetChild1Depth(this Transform self, string name) {
    for (var i = 0; i < self.childCount; i++) {
      var child = self.GetChild(i);
      if (child.name == name) {
        return child.gameObject;
      }
    }
    return null;
  }
  public static GameObject GetChild(this Transform self, string name) {
    // Without the includeInactive flag only active objects are searched; self is part of the
    // search, so it can be returned when its own name matches.
    Transform[] children = self.GetComponentsInChildren<Transform>();
    foreach (Transform child in children) {
      if (child.name == name) {
        return child.gameObject;
      }
    }
    return null;
  }
  public static void SetLocalX(this Transform t, float xpos) {
    t.localPosition = new Vector3(xpos, t.localPosition.y, t.localPosition.z);
  }
  public static void SetLocalY(this Transform t, float ypos) {
    t.localPosition = new Vector3(t.localPosition.x, ypos, t.localPosition.z);
  }
  public static void SetLocalZ(this Transform t, float zpos) {
    t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, zpos);
  }
  public static void AddLocalX(this Transform t, float xpos) {
    t.localPosition = new Vector3(t.localPosition.x + xpos, t.localPosition.y, t.localPosition.z);
  }
  public static void AddLocalY(this Transform t, float ypos) {
    t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y + ypos, t.localPosition.z);
  }
  public static void AddLocalZ(this Transform t, float zpos) {
    t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, t.localPosition.z + zpos);
  }
  public static Transform Reset(this Transform t) {
    t.localPosition = Vector3.zero;
    t.localRotation = Quaternion.identity;
    t.localScale = Vector3.one;
    return t;
  }
  /// <summary>
  /// Copies local position, scale and rotation, not world values.
  /// </summary>
  public static Transform SetTRS(this Transform self, Transform other) {
    self.localPosition = other.localPosition;
    self.localScale = other.localScale;
    self.localRotation = other.localRotation;
    return self;
  }

  public static Vector3 GetXY0(this Vector3 v3) {
    return new Vector3(v3.x, v3.y, 0);
  }
  /// <summary>
  /// v needs at least three elements; the caller's vector is unchanged unless the result is
  /// assigned.
  /// </summary>
  public static Vector3 SetXYZ(this Vector3 v3, float[] v) {
    v3.x = v[0];
    v3.y = v[1];
    v3.z = v[2];
    return v3;
  }
  public static Vector2 GetXY(this Vector3 v3) {
    return new Vector2(v3.x, v3.y);
  }
  public static Vector3 SetXY(this Vector3 v3, Vector2 v2) {
    v3.x = v2.x;
    v3.y = v2.y;
    return v3;
  }
  public static Vector3 Copy(this Vector3 v3) {
    return new Vector3(v3.x, v3.y, v3.z);
  }
  public static Vector3 AddXY(this Vector3 v3, Vector2 v2) {
    return new Vector3(v3.x + v2.x, v3.y + v2.y, v3.z);
  }
  public static Vector3 SubXY(this Vector3 v3, Vector2 v2) {
    return new Vector3(v3.x - v2.x, v3.y - v2.y, v3.z);
  }

  public static Vector3 MulEach(this Vector3 self, Vector3 other) {
    return new Vector3(self.x * other.x, self.y * other.y, self.z * other.z);
  }
  public static Vector3 MulEach(this Vector3 self, float v) {
    return new Vector3(self.x * v, self.y * v, self.z * v);
  }

  public static Vector2 Invert(this Vector2 self) {
    return new Vector2(-self.x, -self.y);
  }
  public static Vector2 InvertX(this Vector2 self) {
    return new Vector2(-self.x, self.y);
  }
  public static Vector2 InvertY(this Vector2 self) {
    return new Vector2(self.x, -self.y);
  }
  public static Vector3 ToXYN(this Vector2 self, float n) {
    return new Vector3(self.x, self.y, n);
  }
  public static Vector3 ToXY0(this Vector2 self) {
    return new Vector3(self.x, self.y, 0);
  }
  public static Vector2 Rotate(this Vector2 self, float zdegree) {
    // Rotates counter-clockwise about z by zdegree degrees: (1,0).Rotate(90) is about (0,1).
    return (Quaternion.Euler(0.0f, 0.0f, zdegree) * self.ToXY0()).GetXY();
  }
  public static float ToRad(this Vector2 self) {
    // Atan2 gives -π to π; (0,1) gives π/2 and (-1,0) gives π.
    return Mathf.Atan2(self.y, self.x);
  }
  public static float ToDegree(this Vector2 self) {
    return self.ToRad() * Mathf.Rad2Deg;
  }
  public static Vector2 FromDegreeBasisRight(float degree) {
    return new Vector2(1.0f, 0.0f).Rotate(degree);
  }
  public static Vector2 FromDegreeBasisUp(float degree) {
    return new Vector2(0.0f, 1.0f).Rotate(degree);
  }
  public static Vector2 Around(this Vector2 self, float distance, float zdegree) {
    // Point distance away from self in the direction zdegree, measured from +x; (0,0).Around(2,
    // 90) is about (0,2).
    return self + new Vector2(distance, 0.0f).Rotate(zdegree);
  }
  public static float Dot(this Vector2 self, Vector2 other) {
    return self.x * other.x + self.y * other.y;
  }
  public static float angleRadian(this Vector2 self, Vector2 other) {
    // Unsigned angle from 0 to π; a zero-length vector divides by zero and the result is NaN.
    return Mathf.Acos(self.Dot(other) / (self.magnitude * other.magnitude));
  }
  public static float angleDegree(this Vector2 self, Vector2 other) {
    return Mathf.Rad2Deg * self.angleRadian(other);
  }

  public static Vector2 MulEach(this Vector2 self, Vector2 other) {
    return new Vector2(self.x * other.x, self.y * other.y);
  }
  public static Vector2 DivEach(this Vector2 self, Vector2 other) {
    // A zero component in other gives an infinite or NaN component.
    return new Vector2(self.x / other.x, self.y / other.y);
  }

  public static void Enqueue<T>(this List<T> self, T item) {
    self.Add(item);
  }
  public static T Dequeue<T>(this List<T> self) {
    // Removing index 0 shifts every remaining element, and an empty list throws.
    T item = self[0];
    self.RemoveAt(0);
    return item;
  }
  public static void Push<T>(this List<T> self, T item) {
    self.Add(item);
  }
  public static T Pop<T>(this List<T> self) {
    T item = self.Last();
    self.RemoveAt(self.Count - 1);
    return item;
  }
  public static T Backward<T>(this IList<T> self, int index) {
    // Backward(0) is the last element, Backward(1) the one before it.
    return self[self.Count - (index + 1)];
  }
  public static T First<T>(this IList<T> self) {
    return self[0];
  }
  public static T Last<T>(this IList<T> self) {
    return self[self.Count - 1];
  }
  public static List<T> SubtractRange<T>(this List<T> self, List<T> other) {
    foreach (T item in other) {
      // Removes one occurrence per item in other, so a value present twice in self and once in
      // other leaves one copy.
      self.Remove(item);
    }
    return self;
  }
  public static List<T> AddRangeUnique<T>(this List<T> self, List<T> other) {
    foreach (T item in other) {
      // Checked against self as it grows, so duplicates within other are also added only once.
      if (self.IndexOf(item) == -1) {
        self.Add(item);
      }
    }
    return self;
  }
  public static List<T> AddUnique<T>(this List<T> self, T item) {
    if (self.IndexOf(item) == -1) {
      self.Add(item);
    }
    return self;
  }
  public static List<T> GetUnique<T>(this List<T> self) {
    // Order follows HashSet enumeration, which need not match the original order.
    var hs = new HashSet<T>(self);
    var l = new List<T>();
    foreach (T item in hs) {
      l.Add(item);
    }
    return l;
  }
  public static bool IsAllUnique<T>(this List<T> self) {
    var hs = new HashSet<T>(self);
    return hs.Count == self.Count;
  }
  /// <summary>
  /// Shallow copy: the new list holds the same element references.
  /// </summary>
  public static List<T> Clone<T>(this List<T> self) {
    var list = new List<T>();
    list.AddRange(self);
    return list;
  }
  public static object[] ToObjectArray<T>(this IList<T> self) {
    var arr = new object[self.Count];
    var index = 0;
    foreach (T item in self) {
      arr[index] = item;
      index++;
    }
    return arr;
  }
  public static void Shuffle<T>(this IList<T> list) {
    var n = list.Count;
    while (n > 1) {
      // Fisher-Yates: the integer Random.Range excludes its upper bound, so rnd is in 0..n and
      // each position n is swapped with a cell at or below it.
      n--;
      var rnd = Random.Range(0, n + 1);
      T tmp = list[rnd]; list[rnd] = list[n]; list[n] = tmp;
    }
  }
  public static T[] ToReverseArray<T>(this IList<T> list) {
    var arr = new T[list.Count];
    for (var i = 0; i < list.Count; i++) {
      arr[i] = list.Backward(i);
    }
    return arr;
  }
  public static T GetRandom<T>(this IList<T> list) {
    // Integer Random.Range excludes list.Count, so every index is reachable; an empty list throws
    // on indexing.
    return list[Random.Range(0, list.Count)];
  }
  public static int IndexOf<T>(this IList<T> list, T v) {
    for (var i = 0; i < list.Count; i++) {
      // Calls Equals on the element, so a null element in a list of reference types throws.
      if (list[i].Equals(v)) {
        return i;
      }
    }
    return -1;
  }
  public static string JoinString<T>(this IList<T> list, int begin, int count, string join_str = null) {
    var buf = new StringBuilder();
    // end is clamped to Count, and the separator goes before each element after the first: [a,b,c]
    // with begin 1, count 5 and "," gives "b,c".
    var end = Mathf.Min(begin + count, list.Count);
    for (var i = begin; i < end; ++i) {
      if (join_str != null && i > begin) buf.Append(join_str);
      buf.Append(list[i]);
    }
    return buf.ToString();
  }

  public static bool IsNullStr(this string self){
    if (self == null) return true;
    // True for null, empty or whitespace-only text and for "null" in any case; " NULL " returns
    // true.
    var str = self.ToLower().Trim();
    return str == "null" || str.Length == 0;
  }
}
