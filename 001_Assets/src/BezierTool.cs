/*
 * Evaluates a cubic Bezier by repeated Lerp: t 0 gives p1 and t 1 gives p4. Lerp clamps t to 0..1.
 */
using UnityEngine;

public static class BezierTool
{
	public static Vector3 CalculateBezier (Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t) 
	{
		var a = Vector3.Lerp(p1, p2, t);
		var b = Vector3.Lerp(p2, p3, t);
		var c = Vector3.Lerp(p3, p4, t);
	
		var d = Vector3.Lerp(a, b, t);
		var e = Vector3.Lerp(b, c, t);
		
		return Vector3.Lerp(d, e, t);
	}
}
