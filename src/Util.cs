using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using System;
using System.Runtime.CompilerServices;

public class Util
{
	/// <summary>
	///  returns T array
	/// 
	///  first, load all enums, copy to load array, convert array to Array<T>
	/// </summary>
	/// <typeparam name="T">Enum type</typeparam>
	/// <returns>converted enum type list Array<T></returns>
	public static T[] GetAllEnums<T>()
	{
		return (T[])Enum.GetValues(typeof(T));
	}

	/// <summary>
	/// returns T string array
	/// 
	/// first, load all enums, copy to load array, convert Array<T> to Array<string>
	/// </summary>
	/// <typeparam name="T">Enum type</typeparam>
	/// <returns>converted enum type list string Array</returns>
	public static string[] EnumToStringArray<T>()
	{
		T[] array = GetAllEnums<T>();
		return ArrayCasting<T, string>(array);
	}

	public static T RandomEnumValue<T>()
	{
		Array values = Enum.GetValues(typeof(T));
		return (T)values.GetValue(Random.Range(0, values.Length));
	}

	/// <summary>
	/// ArrayList를 배열로 바꾸는 함수
	/// </summary>
	/// <typeparam name="T">타입</typeparam>
	/// <param name="ar">array list</param>
	/// <returns>T array</returns>
	public static T[] ArrayList2Array<T>(ArrayList ar)
	{
		T[] array = new T[ar.Count];

		for (int i = 0; i < ar.Count; i++)
		{
			array[i] = (T)ar[i];
		}

		return array;
	}

	/// <summary>
	/// ** Hint : for use casting enum type art collections
	/// 
	/// Array type casting
	/// type convert with change type
	/// </summary>
	/// <typeparam name="FROM">from array type</typeparam>
	/// <typeparam name="TO">to array type</typeparam>
	/// <param name="array">convert array list</param>
	/// <returns>converted type array list</returns>
	public static TO[] ArrayCasting<FROM, TO>(FROM[] array)
	{
		TO[] result = new TO[array.Length];

		for (int i = 0; i < array.Length; ++i)
			result[i] = (TO)Convert.ChangeType(array[i], typeof(TO));

		return result;
	}

	public static float Frame2Sec(int frame, int fps = 24)
	{
		return (float)frame / fps;
	}
	
	// clamp radian ( 360도 이상의 각도는 360도 이하로 clamp하여 준다)
	public static float Clamp360DegreeRangeRadian(float radian)
	{
		// the result is in the range -2PI to 2PI
		return radian % (2 * Mathf.PI);
	}

	// clamp degree ( 360도 이상의 각도는 360도 이하로 clamp하여 준다)
	public static float Clamp360DegreeRange(float degree)
	{
		return Util.Clamp360DegreeRangeRadian(Mathf.Deg2Rad * degree) * Mathf.Rad2Deg;
	}

	public static Color FromRGBA255(float r, float g, float b, float a)
	{
		return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
	}

	// returns scale multiplier by pivot type
	public static Vector2 GetLTBasisPivotSizeMultiplier(PivotType pivot)
	{
		switch (pivot)
		{
			case PivotType.UNKNOWN:
			case PivotType.CUSTOM: return Vector2.one;
			case PivotType.UPPER_LEFT: return new Vector2(0.0f, 0.0f);
			case PivotType.UPPER_CENTER: return new Vector2(0.5f, 0.0f);
			case PivotType.UPPER_RIGHT: return new Vector2(1.0f, 0.0f);
			case PivotType.MIDDLE_LEFT: return new Vector2(0.0f, 0.5f);
			case PivotType.MIDDLE_CENTER: return new Vector2(0.5f, 0.5f);
			case PivotType.MIDDLE_RIGHT: return new Vector2(1.0f, 0.5f);
			case PivotType.LOWER_LEFT: return new Vector2(0.0f, 1.0f);
			case PivotType.LOWER_CENTER: return new Vector2(0.5f, 1.0f);
			case PivotType.LOWER_RIGHT: return new Vector2(1.0f, 1.0f);
			default: return Vector2.zero;
		}
	}
	public static int IndexOf<T>(T[] array, T t)
	{
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].Equals(t))
			{
				return i;
			}
		}
		
		return -1;
	}

	public static T GetRandomOne<T>(List<T> datas)
	{	
		return datas[Random.Range(0, datas.Count)];
	}

	public static Bounds GetVisibleBound(GameObject go)
	{
		Bounds bound = new Bounds(go.transform.position, Vector3.zero);

		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>())
		{
			bound.Encapsulate(renderer.bounds);
		}

		return bound;
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T temp = a;
		a = b;
		b = temp;
	}

	public static void SwapList<T>(List<T> list, int index1, int index2)
	{
		T temp = list[index1];
		list[index1] = list[index2];
		list[index2] = temp;
	}
	public static void SwapList<T>(T[] list, int index1, int index2)
	{
		T temp = list[index1];
		list[index1] = list[index2];
		list[index2] = temp;
	}

	public static bool IsRayHit(Collider c, Vector3 rawposition)
	{
		//== default main camera
		Camera mainCamera =	null;
	
		if (mainCamera == null)
		{
			// to check if we are in tk2d world, first check if there is a tk2dCamera main camera.
			if (mainCamera == null && tk2dCamera.Instance)
				mainCamera = tk2dCamera.Instance.GetComponent<Camera>();

			// if not, just return a main acene camera
			if (mainCamera == null)
				mainCamera = Camera.main;
		}

		Ray ray = mainCamera.ScreenPointToRay(rawposition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider == c)
		{
			
			return true;
		}

		return false;
	}

	public static bool IsRayHitAll(Collider c, Vector3 rawposition)
	{
		//== default main camera
		Camera mainCamera = null;
		
		if (mainCamera == null)
		{
			// to check if we are in tk2d world, first check if there is a tk2dCamera main camera.
			if (mainCamera == null && tk2dCamera.Instance)
				mainCamera = tk2dCamera.Instance.GetComponent<Camera>();
			
			// if not, just return a main acene camera
			if (mainCamera == null)
				mainCamera = Camera.main;
		}

		Ray ray = mainCamera.ScreenPointToRay(rawposition);
		RaycastHit[] hits = Physics.RaycastAll(ray);

		foreach (RaycastHit hit in hits)
		{
			if (hit.collider == c)
			{
				return true;
			}
		}

		return false;
	}

	public static void SetActive(GameObject go)
	{
		go.transform.position = Vector3.zero;
	}
	public static void SetDeactive(GameObject go, float group = 1f)
	{
		go.transform.position = new Vector3(5000 * group, 5000 * group, 5000 * group);
	}

	public static Vector2 FromDegree(float z_degree)	// 2D, z-axis
	{
		return (Quaternion.Euler(0f, 0f, z_degree) * (Vector3.up)).GetXY();
	}

	/// <summary>
	/// Catmull spline
	/// also known as CR spline
	/// </summary>
	/// <param name="pts"></param>
	/// <param name="t"></param>
	/// <returns></returns>
	public static Vector3 CSplineInterp(Vector3[] pts, float t)
	{
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
		float u = t * numSections - currPt;
		
		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];
		
		return .5f * (
			(-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b
			);
	}

	public static Vector2 CSplineInterp(Vector2[] pts, float t)
	{
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
		float u = t * numSections - currPt;
		
		Vector2 a = pts[currPt];
		Vector2 b = pts[currPt + 1];
		Vector2 c = pts[currPt + 2];
		Vector2 d = pts[currPt + 3];
		
		return .5f * (
			(-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b
			);
	}

	// 선분과 원의 교점
	public static bool TestLineCircleIntersection(Vector2 line_begin, Vector2 line_end, Vector2 circle_center, float circle_radius)
	{
		float dx = line_end.x - line_begin.x;
		float dy = line_end.y - line_begin.y;
		float A = line_begin.x - circle_center.x;
		float B = line_begin.y - circle_center.y;

		float _A = Mathf.Pow(dx, 2) + Mathf.Pow(dy, 2);
		float _B = 2 * (dx * A + dy * B);
		float _C = Mathf.Pow(A, 2) + Mathf.Pow(B, 2) - Mathf.Pow(circle_radius, 2);

		float comp = Mathf.Pow(_B, 2) - 4 * _A * _C;
		if (comp >= 0)
		{
			float intersection_numerator = Mathf.Sqrt(comp);
			for (int pm = -1; pm <= 1; pm += 2)
			{
				float intersect_x_ratio = (pm * -_B + intersection_numerator) / (2 * _A);
				float intersect_xx = line_begin.x + pm * (dx * intersect_x_ratio);
				float intersect_yy = line_begin.y + pm * (dy * intersect_x_ratio);
				// 서로 만났다
				if (intersect_xx >= Mathf.Min(line_begin.x, line_end.x) && intersect_xx <= Mathf.Max(line_begin.x, line_end.x) &&
					 intersect_yy >= Mathf.Min(line_begin.y, line_end.y) && intersect_yy <= Mathf.Max(line_begin.y, line_end.y))
				{
					return true;
				}
			}
		}

		return false;
	}

	// 선분과 사각형의 교점
	public static bool TestLineRectangleIntersect(Vector2 p1, Vector2 p2, Rect r)
	{
		return
			r.Contains(p1) || r.Contains(p2) ||
			TestLineLineIntersect(p1, p2, new Vector2(r.x, r.y), new Vector2(r.xMax, r.y)) ||
			TestLineLineIntersect(p1, p2, new Vector2(r.xMax, r.y), new Vector2(r.xMax, r.yMax)) ||
			TestLineLineIntersect(p1, p2, new Vector2(r.xMax, r.yMax), new Vector2(r.x, r.yMax)) ||
			TestLineLineIntersect(p1, p2, new Vector2(r.x, r.yMax), new Vector2(r.x, r.y));
	}

	private static bool TestLineLineIntersect(Vector2 l1p1, Vector2 l1p2, Vector2 l2p1, Vector2 l2p2)
	{
		float d =
			(l1p1.y - l2p1.y) * (l2p2.x - l2p1.x) - (l1p1.x - l2p1.x) * (l2p2.y - l2p1.y);
		float d1 =
			(l1p2.x - l1p1.x) * (l2p2.y - l2p1.y) -	(l1p2.y - l1p1.y) * (l2p2.x - l2p1.x);
	
		if (d1 == 0)
			return false;
	
		float ua = d / d1;
	
		d =
			(l1p1.y - l2p1.y) * (l1p2.x - l1p1.x) -
			(l1p1.x - l2p1.x) * (l1p2.y - l1p1.y);
	
		float ub = d / d1;
	
		if (ua < 0 || ua > 1 || ub < 0 || ub > 1)
			return false;
	
		return true;
	}

	public static Vector2 GetLineIntersectionPoint(Line2d a, Line2d b, out bool is_intersect)
	{
		return GetLineIntersectionPoint(a.begin, a.end, b.begin, b.end, out is_intersect);
	}

	public static Vector2 GetLineIntersectionPoint(Vector2 ps1, Vector2 pe1, Vector2 ps2, Vector2 pe2, out bool is_intersect)
	{
		float a1=pe1.y-ps1.y;
		float b1=ps1.x-pe1.x;
		float c1=a1*ps1.x+b1*ps1.y;

		float b2=ps2.x-pe2.x;
		float a2=pe2.y-ps2.y;
		float c2=a2*ps2.x+b2*ps2.y;
		float det=a1*b2-a2*b1;
		if (det == 0.0f)
		{
			// basically yields no independent result and therefore no intersection.
			is_intersect	= false;
			return Vector2.zero;
		}

		is_intersect = true;

		return new Vector2((b2*c1-b1*c2)/det, (a1*c2 - a2*c1)/det);
	}



	public static int SelectRandomWithRatio(float[] ratios)
	{
		float[] boundary = new float[ratios.Length];
		int i;
		float cumsum = 0.0f;
		for (i = 0; i < ratios.Length; ++i)
		{
			cumsum += ratios[i];
			boundary[i] = cumsum;
		}

		float cursor = Random.Range(0f, cumsum);
		
		for (i = 0; i < boundary.Length; ++i)
		{
			if (cursor <= boundary[i])
				return i;
		}

		return 0;
	}

	/// <summary>
	/// 지정된 수만큼 지정된 범위에서 유니크한 랜덤 숫자를 리턴한다.
	/// </summary>
	/// <param name="count">return 할 개수</param>
	/// <param name="min">최소값</param>
	/// <param name="max">최대값</param>
	/// <returns></returns>
	public static List<int> GetUniqueValues(int count, int min, int max)
	{
		if (count > (max - min))
			return null;

		List<int> result = new List<int>();
		try
		{
			int i = 0;
			while (i < count)
			{
				int v = Random.Range(min, max);

				if (!result.Contains(v))
				{
					result.Add(v);
					i++;
				}
			}
		}
		catch
		{
		}

		return result;
	}
}

public class RangeN
{
	public float begin;
	public float end;

	public RangeN(float begin, float end)
	{
		this.begin = begin;
		this.end = end;
	}
	public float Range
	{
		get
		{
			return end - begin;
		}
		set
		{
			end = begin + value;
		}
	}

	public bool IsIn(float v)
	{
		return v >= begin && v <= end;
	}

	public float GetR2V(float ratio)
	{
		return Range * ratio + begin;
	}
	public float GetV2R(float v)
	{
		return (v - begin) / Range;
	}

	public override string ToString()
	{
		return string.Format("[{0}~{1}]", begin, end);
	}
}

public class Debugx
{
	static bool enable = true;
	public static void Log(string msg)
	{
		if (enable)
		{
			Debug.Log(msg);
		}
	}
	public static void LogWarning(string msg)
	{
		if (enable)
		{
			Debug.LogWarning(msg);
		}
	}
	public static void LogError(string msg)
	{
		if (enable)
		{
			Debug.LogError(msg);
		}
	}
	public static void Assert(bool condition)
	{
		if (!condition)
			throw new Exception();
	}
}

// 2D 원. 충돌체크
public class Circle2D
{
	public Vector2 center;
	public float radius;
	public Circle2D() : this(Vector2.zero, 1)
	{
	}

	public Circle2D(Vector2 center, float radius)
	{
		this.center = center;
		this.radius = radius;
	}

	public Rect Bound
	{
		get
		{
			float r = radius;
			return new Rect(center.x - r, center.y - r, 2 * r, 2 * r);
		}
	}

	public bool Overlay(Rect r)
	{
		if (r.Contains(center))
			return true;
		if (Contain(r.LT()))
			return true;
		if (Contain(r.RT()))
			return true;
		if (Contain(r.LB()))
			return true;
		if (Contain(r.RB()))
			return true;
		if (Contain(new Vector2(Mathf.Clamp(center.x, r.xMin, r.xMax), Mathf.Clamp(center.y, r.yMin, r.yMax))))
			return true;

		return false;
	}

	public bool Overlay(Circle2D c)
	{
		float radiusSumSqr = (this.radius + c.radius) * (this.radius + c.radius);
		float centerDistSqr = (this.center - c.center).sqrMagnitude;
		return radiusSumSqr >= centerDistSqr;
	}

	public bool Contain(Vector2 p)
	{
		float r2 = radius * radius;
		return r2 >= (center - p).sqrMagnitude;
	}

	public override string ToString()
	{
		return string.Format("c({0}) r:{1}", this.center, this.radius);
	}
}

/** @brief <b><em> Time management class. support for any object's lifetime.</em></b>\n\n<br>
	시간 관리 클래스. 어떤 오브젝트의 생명주기도 지원한다.
*/
public class MuTimer
{
	/// @brief time delay ( sec ) : 지연 시간
	public float delaySec = 1.0f;

	/// @brief elapsed time : 경과 시간
	public float elapsedSec;

	public ObjectDelegate OnTime;

	/// @brief Flag for using timer : 타이머 사용 정지 플래그. 타이머를 일시 멈출 수 있다.
	public bool isActive = true;

	public object userParam;

	public MuTimer(float delay_sec, ObjectDelegate on_time, object userparam)
	{
		this.delaySec = delay_sec;
		OnTime = on_time;
		userParam = userparam;
	}

	public void Reset()
	{
		this.elapsedSec = 0f;
		isActive = true;
	}

	public void Advance(float dt_sec)
	{
		if (isActive)
		{
			this.elapsedSec += dt_sec;
			if (this.elapsedSec >= this.delaySec)
			{
                // do callback
                OnTime(userParam);
				isActive = false;
			}
		}	
	}
}

public struct Size<T>
{
	public T width;
	public T height;
	public Size(T width, T height)
	{
		this.width = width;
		this.height = height;
	}
}

// MArray - matrix like array (2-dim)
public class MArray<T>
{
	/// col index	-> x 
	protected int colNum;
	/// row index -> y
	protected int rowNum;

	protected T[] array;

	public MArray()
	{
	}

	/** Column Number \n
	this array(matrix) has column x row size count of t datas
	@return count of column index*/
	public int ColNum
	{
		get
		{
			return this.colNum;
		}
	}
	
	/** Row Number \n
	this array(matrix) has column x row size count of t datas
	@return count of row index*/
	public int RowNum
	{
		get
		{
			return this.rowNum;
		}
	}
	
	/** Set matrix size \n
	@col_num num of column index
	@row_num num of row index */
	public void Set(T[] array, int col_num, int row_num)
	{
		this.array = array;
		this.colNum = col_num;
		this.rowNum = row_num;
	}

	public T Get(int index)
	{
		return array[index];
	}

	public T Get(int col_index, int row_index)
	{
		return array[col_index + row_index * colNum];
	}
}

public struct Line2d
{
	public Vector2 begin;
	public Vector2 end;
	public Line2d(Vector2 begin, Vector2 end)
	{
		this.begin = begin;
		this.end = end;
	}

	public float Length
	{
		get
		{
			return (this.end - this.begin).magnitude;
		}
	}
}

// 범위 자동 체크 그릅
public class RangeGroup<T>
{
	Dictionary<RangeN, T> groups = new Dictionary<RangeN, T>();

	public RangeGroup()
	{
	}

	public void AddRange(float begin, float end, T value)
	{
		groups.Add(new RangeN(begin, end), value);
	}

	public T GetValue(float range_value)
	{
		foreach (KeyValuePair<RangeN, T> kv in groups)
		{
			if (kv.Key.IsIn(range_value))
				return kv.Value;
		}

		return default(T);
	}
}
