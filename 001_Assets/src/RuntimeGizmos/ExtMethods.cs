/*
 * Vector helpers and small geometry containers for runtime gizmos: projection length,
 * component-wise absolute value, parallel and same-side tests, per-axis vector lists, point pairs
 * and a four-corner square.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace RuntimeGizmos
{
	public static class ExtVector3
	{
		/// <summary>
		/// Scalar projection: (3,4,0) onto (0,2,0) normalizes the direction to (0,1,0) and gives 4;
		/// without normalizing it gives 8.
		/// </summary>
		public static float MagnitudeInDirection(Vector3 vector, Vector3 direction, bool normalizeParameters = true)
		{
			if (normalizeParameters)
				direction.Normalize();
			return Vector3.Dot(vector, direction);
		}

		public static Vector3 Abs(this Vector3 vector)
		{
			return new Vector3(Mathf.Abs(vector.x), Mathf.Abs(vector.y), Mathf.Abs(vector.z));
		}

		//Parallel: two lines lie on same direction
		public static bool IsParallel(Vector3 direction, Vector3 otherDirection, float precision = 0.0001f)
		{
			// Opposite directions also count as parallel. For unit vectors, 0.0001 allows an angle
			// of up to about 0.57 degrees, and longer vectors make the test stricter.
			return Vector3.Cross(direction, otherDirection).sqrMagnitude < precision;
		}

		public static bool IsInDirection(Vector3 direction, Vector3 otherDirection)
		{
			// True only for an angle under 90 degrees; perpendicular or zero vectors give false.
			return Vector3.Dot(direction, otherDirection) > 0;
		}
	}

	public class AxisVectors
	{
		public List<Vector3> x = new List<Vector3>();
		public List<Vector3> y = new List<Vector3>();
		public List<Vector3> z = new List<Vector3>();
		public List<Vector3> all = new List<Vector3>();

		/// <summary>
		/// Appends all four lists instead of replacing them.
		/// </summary>
		public void Add(AxisVectors axisVectors)
		{
			x.AddRange(axisVectors.x);
			y.AddRange(axisVectors.y);
			z.AddRange(axisVectors.z);
			all.AddRange(axisVectors.all);
		}

		public void Clear()
		{
			x.Clear();
			y.Clear();
			z.Clear();
			all.Clear();
		}
	}

	public static class ExtMathf
	{
		public static float Squared(this float value)
		{
			return value * value;
		}
	}

	public struct IntersectPoints
	{
		public Vector3 first;
		public Vector3 second;
		public IntersectPoints(Vector3 first, Vector3 second)
		{
			this.first = first;
			this.second = second;
		}
	}

	public struct Square
	{
		public Vector3 bottomLeft;
		public Vector3 bottomRight;
		public Vector3 topLeft;
		public Vector3 topRight;

		public Vector3 this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return bottomLeft;
					case 1: return bottomRight;
					case 2: return topLeft;
					case 3: return topRight;
					// Index 4 wraps back to bottomLeft, and any index outside 0 to 4 returns
					// Vector3.zero instead of throwing.
					case 4: return bottomLeft;
					default: return Vector3.zero;
				}
			}
		}
	}
}
