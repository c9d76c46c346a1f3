using UnityEngine;

namespace Assets.ZenraNo {
/// <summary>
/// Helper geometry functions.
/// </summary>
public static class BGeom
{
	/// <summary>
	/// Determines whether lines p0-p1 and p2-p3 intersect.
	/// </summary>
	public static bool Intersect(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3) {
		int side1 = Side(p0, p1, p2);
		int side2 = Side(p0, p1, p3);
		int side3 = Side(p2, p3, p0);
		int side4 = Side(p2, p3, p1);
		// Sign maps 0 to positive, so an endpoint lying on the other line counts as one side.
		return (side1 != side2 && side3 != side4);
	}

	public static float DistanceToPoint(Vector2 p1, Vector2 p2, Vector2 p) {
		var ab = p2 - p1;
		var ap = p - p1;
		// Projects onto the infinite line, not the segment; if p1 equals p2, normalized is zero
		// and this returns the distance to p1.
		float t = Vector3.Dot(ab.normalized, ap);
		var at = p1 + ab.normalized * t;
		return (p - at).magnitude;
	}

	/// <summary>
	/// Returns on which side of the line p1-p2 is point p. Points on the line are clasified as positive.
	/// </summary>
	public static int Side(Vector2 p1, Vector2 p2, Vector2 p) {
		return (int)Mathf.Sign((p2.x - p1.x) * (p.y - p1.y) - (p2.y - p1.y) * (p.x - p1.x));
	}
}
}//ns
