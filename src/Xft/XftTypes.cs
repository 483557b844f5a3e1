/*
 * Declares enums for an effects system: affector kinds, bomb and gravity field shapes and decay,
 * collision shapes, color change modes, emitter shapes, directions and emission methods, mesh
 * emission modes and sprite origin points, plus the EanFrame rectangle.
 */
namespace Xft
{
	public enum AFFECTORTYPE
	{
		RotateAffector,
		UVAffector,
		UVRotAffector,
		ScaleAffector,
		ColorAffector,
		GravityAffector,
		BombAffector,
		AirFieldAffector,
		JetAffector,
		VortexAffector,
		TurbulenceAffector,
		DragAffector,
		SineAffector,
		UVScaleAffector,
	}

	public enum BOMBDECAYTYPE
	{
		None,
		Linear,
		Exponential,
	}

	public enum BOMBTYPE
	{
		Planar,
		Spherical,
		Cylindrical,
	}

	public enum COLLITION_TYPE
	{
		Sphere,
		CollisionLayer,
		Plane,
	}

	public enum COLOR_CHANGE_TYPE
	{
		Constant,
		Gradient,
	}

	public enum COLOR_GRADUAL_TYPE
	{
		CLAMP,
		LOOP,
		REVERSE,
		CURVE,
	}

	public enum DIRECTION_TYPE
	{
		Planar,
		Cone,
		Sphere,
		Cylindrical,
		Spline,
	}

	public enum EEmitSplinePos
	{
		StartPoint,
		Random,
		Uniformly,
	}

	public enum EEmitWay
	{
		ByRate,
		ByDistance,
		ByCurve,
	}

	public enum EMITTYPE
	{
		POINT,
		BOX,
		SPHERE,
		CIRCLE,
		LINE,
		Mesh,
		Spline,
	}

	/// <summary>
	/// A frame rectangle in whole units; the ushort fields limit each value to 0..65535.
	/// </summary>
	public struct EanFrame
	{
		public ushort X;
		public ushort Y;
		public ushort Width;
		public ushort Height;
	}

	public enum GAFTTYPE
	{
		Planar,
		Spherical,
	}

	public enum MAGTYPE
	{
		Fixed,
		Curve_OBSOLETE,
		Curve01,
	}

	public enum MESHEMIT_TYPE
	{
		ByVertex,
		ByTriangle,
	}

	public enum ORIPOINT
	{
		CENTER,
		LEFT_UP,
		LEFT_BOTTOM,
		RIGHT_BOTTOM,
		RIGHT_UP,
		BOTTOM_CENTER,
		TOP_CENTER,
		LEFT_CENTER,
		RIGHT_CENTER,
	}
}
