/*
 * Returns copies of Unity vector, Bounds and Rect structs with every float component set to
 * positive or negative infinity. The receiver is passed by value, so the caller's variable changes
 * only when the result is assigned back, as in b = b.SetToInfinity().
 */
using UnityEngine;

namespace frame8.Logic.Misc.Other.Extensions
{
	/// <summary>
	/// Use these extensions to set infinity values to structs which hold float members, among other things
	/// <para/> ex: var bounds = new Bounds(); bounds.SetToInfinity();
	/// </summary>
	public static class StructsInfinityValuesExtensions
	{
		public static Vector2 SetToInfinity(this Vector2 val)
		{
			val.x = val.y = Mathf.Infinity;
			return val;
		}


		public static Vector2 SetToNegativeInfinity(this Vector2 val)
		{
			val.x = val.y = Mathf.NegativeInfinity;
			return val;
		}


		public static Vector3 SetToInfinity(this Vector3 val)
		{
			val.x = val.y = val.z = Mathf.Infinity;
			return val;
		}


		public static Vector3 SetToNegativeInfinity(this Vector3 val)
		{
			val.x = val.y = val.z = Mathf.NegativeInfinity;
			return val;
		}


		public static Vector4 SetToInfinity(this Vector4 val)
		{
			val.x = val.y = val.z = val.w = Mathf.Infinity;
			return val;
		}


		public static Vector4 SetToNegativeInfinity(this Vector4 val)
		{
			val.x = val.y = val.z = val.w = Mathf.NegativeInfinity;
			return val;
		}


		public static Bounds SetToInfinity(this Bounds val)
		{
			// Size is set first, and the value of that assignment, the all-infinite vector, also
			// becomes the center. Halving infinity keeps the extents infinite.
			val.center = (val.size = Vector3.zero.SetToInfinity());
			return val;
		}


		public static Bounds SetToNegativeInfinity(this Bounds val)
		{
			val.center = (val.size = Vector3.zero.SetToNegativeInfinity());
			return val;
		}


		public static Rect SetToInfinity(this Rect val)
		{
			// With x and width both infinite, xMax, which is their sum, is infinite too.
			val.x = val.y = val.height = val.width = Mathf.Infinity;
			return val;
		}


		public static Rect SetToNegativeInfinity(this Rect val)
		{
			val.x = val.y = val.height = val.width = Mathf.NegativeInfinity;
			return val;
		}
	}
}
