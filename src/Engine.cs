using SimpleEngineDotNet;
using SimpleEngineDotNet.Sound;
using System;
using System.Web;
using System.Collections.Generic;
using System.Dynamic;
using OpenTK;
using OpenTK.Audio;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using System.Drawing;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using Microsoft.Win32;
using System.Windows.Forms;

/// <summary>
/// Value type, so assignment and passing by value copy X and Y; the mutating methods below only
/// change the copy they are called on.
/// </summary>
struct Vec2
{
	//actual values
	public float X, Y;
	//copy from another Vec2 struct
	public Vec2(Vec2 _other)
	{
		X = _other.X;
		Y = _other.Y;
	}
	public override int GetHashCode()
	{
		// Hashing the "X/Y" text gives equal hashes to vectors that Equals treats as equal,
		// because both compare the same two components.
		return ToString().GetHashCode();
	}
	public override string ToString()
	{
		return string.Format("{0}/{1}", X, Y);
	}
	//check for equality with objects
	public override bool Equals(Object obj)
	{
		//same datatype?
		if (obj is Vec2)
		{
			if (obj == null)
				return false;
			Vec2 check = (Vec2)obj;
			return ((check.X == X) && (check.Y == Y));
		}
		else
			return false;
	}
	//test vectors for equality
	public static bool operator ==(Vec2 v1, Vec2 v2)
	{
		return v1.Equals(v2);
	}
	//test vectors for inequality
	public static bool operator !=(Vec2 v1, Vec2 v2)
	{
		return !(v1.Equals(v2));
	}
	// produces a vector with all parameters set to the given values
	public Vec2(float _x, float _y)
	{
		X = _x;
		Y = _y;
	}
	// produces the given vector based on angle and length, offset by the given position
	public Vec2(float _x, float _y, float _angle, float _length)
	{
		X = _x + MathUtil.SinOffset(_angle, _length);
		Y = _y + MathUtil.CosOffset(_angle, _length);
	}
	// sets the vector parameters to be the same as the given vector
	public void CopyFrom(Vec2 _other)
	{
		X = _other.X;
		Y = _other.Y;
	}
	// sets the vector the the given parameter values
	public void Set(float _x, float _y)
	{
		X = _x;
		Y = _y;
	}
	//sets the vector given the angle and length
	public void SetPolar(float _angle, float _length)
	{
		X = MathUtil.SinOffset(_angle, _length);
		Y = MathUtil.CosOffset(_angle, _length);
	}
	public void SetPolarOffset(float _x, float _y, float _angle, float _length)
	{
		X = _x + MathUtil.SinOffset(_angle, _length);
		Y = _y + MathUtil.CosOffset(_angle, _length);
	}
	// returns the vector's angle
	public float Angle
	{
		get
		{
			return (MathUtil.AngleOf(X, Y));
		}
	}
	// returns the vector's length
	public float Length
	{
		get
		{
			return (MathUtil.Magnitude(X, Y));
		}
	}
	// sets the vector to have a length of 1, as long as the vector is not {0, 0}
	public void Normalize()
	{
		// {0,0} has no direction and dividing by its zero length would give NaN, so it is left as
		// it is.
		if ((X == 0) && (Y == 0))
			return;
		float length = Length;
		X /= length;
		Y /= length;
	}
	// returns the vector's normalized representation
	public Vec2 Normalized
	{
		get
		{
			if ((X == 0) && (Y == 0))
				return (new Vec2(0,0));
			float length = Length;
			return (new Vec2(X / length, Y / length));
		}
	}
	// rotate the vector 180 degrees
	public void Negate()
	{
		X = -X;
		Y = -Y;
	}
	// add another vector to this one
	public void Add(Vec2 _other)
	{
		X += _other.X;
		Y += _other.Y;
	}
	// add the given values to the vector values
	public void AddXY(float _x, float _y)
	{
		X += _x;
		Y += _y;
	}
	// subtract another vector from this one
	public void Subtract(Vec2 _other)
	{
		X -= _other.X;
		Y -= _other.Y;
	}
	// subtract the given values from the vector values
	public void SubtractXY(float _x, float _y)
	{
		X -= _x;
		Y -= _y;
	}
	// multiplies both or all values by the given value
	public void Scale(float _scale)
	{
		X *= _scale;
		Y *= _scale;
	}
	// multiplies the vector component-wise by another vector
	public void Multiply(Vec2 _other)
	{
		X *= _other.X;
		Y *= _other.Y;
	}
	// multiplies the vector component-wise by the absolute values of another vector
	public void MultiplyAbs(Vec2 _other)
	{
		X *= Math.Abs(_other.X);
		Y *= Math.Abs(_other.Y);
	}
	// slide towards a parameter by a given value
	public void MoveXTowards(float _target, float _speed)
	{
		// _speed is expected to be non-negative. The clamp stops exactly at _target instead of
		// overshooting it, for example X 9.5 with target 10 and speed 2 gives 10. When X already
		// equals the target nothing changes.
		if (X < _target)
		{
			X += _speed;
			if (X > _target)
				X = _target;
		}
		else
			if (X > _target)
			{
				X -= _speed;
				if (X < _target)
					X = _target;
			}
	}
	public void MoveYTowards(float _target, float _speed)
	{
		if (Y < _target)
		{
			Y += _speed;
			if (Y > _target)
				Y = _target;
		}
		else
			if (Y > _target)
			{
				Y -= _speed;
				if (Y < _target)
					Y = _target;
			}
	}
	// Reduces the length of the vector by a given value.
	public void ReduceLength(float _toSubtract)
	{
		float len = Length;
		// The new length is clamped at zero instead of going negative, which would flip the
		// direction. Reducing a length of 3 by 5 gives length 0.
		if (len <= _toSubtract)
			len = 0;
		else
			len -= _toSubtract;
		SetPolar(Angle, len);
	}
	// rotates the vector
	public void Rotate(float _angle)
	{
		// _angle is in degrees. This is the standard 2D rotation, so rotating (1,0) by 90 gives
		// about (0,1).
		_angle = MathUtil.ToRadians(_angle);
		float cos = (float)Math.Cos(_angle);
		float sin = (float)Math.Sin(_angle);
		float newX = X * cos - Y * sin;
		float newY = X * sin + Y * cos;
		Set(newX, newY);
	}
	// returns the vector pointing from this vector to the other one
	public Vec2 VectorTo(Vec2 _other)
	{
		return (new Vec2(_other.X - X, _other.Y - Y));
	}
	public Vec2 VectorToXY(float _x, float _y)
	{
		return (new Vec2(_x - X, _y - Y));
	}
	// calculate the dot product
	public float Dot(Vec2 _other)
	{
		return (X * _other.X + Y * _other.Y);
	}
	// calculate the projection of a vector onto another one
	public Vec2 Project(Vec2 _other)
	{
		// Dividing by the squared length of _other instead of its length means _other does not
		// need to be normalized.
		float otherLength = _other.Dot(_other);
		if (otherLength > 0)
		{
			float dotProduct = Dot(_other);
			Vec2 actualVector = new Vec2(_other);
			actualVector.Scale(dotProduct / otherLength);
			return actualVector;
		}
		// Only reached when _other has zero length, so the result is a copy of it, {0,0}.
		return new Vec2(_other);
	}
	// calculate the reflection of a vector onto another one
	public void Reflect(Vec2 _other)
	{
		// Computes v - 2(v·n)n. This mirrors correctly only when _other is unit length. Example: v
		// (1,-1) with n (0,1) gives dot -1, doubleDot 2, result (1,1).
		float doubleDot = -2 * Dot(_other);
		X += _other.X * doubleDot;
		Y += _other.Y * doubleDot;
	}

	// add two vectors and return the result
	public static Vec2 Sum(Vec2 _to, Vec2 _add)
	{
		return new Vec2(_to.X + _add.X, _to.Y + _add.Y);
	}
	// substract one vector from another and return the result
	public static Vec2 Difference(Vec2 _from, Vec2 _substract)
	{
		return new Vec2(_from.X - _substract.X, _from.Y - _substract.Y);
	}
	// scale a vector and return the result
	public static Vec2 Scaled(Vec2 _vector, float _scale)
	{
		return new Vec2(_vector.X * _scale, _vector.Y * _scale);
	}
	// return a perpendicular of the vector
	public static Vec2 Perpendicular(Vec2 _vector)
	{
		// Turns the vector 90 degrees in the (x,y) to (-y,x) sense, so (1,0) becomes (0,1).
		return new Vec2(-_vector.Y, _vector.X);
	}
	// returns an inverted copy of the vector
	public static Vec2 Negated(Vec2 _vector)
	{
		return new Vec2(-_vector.X, -_vector.Y);
	}
	// returns the normal of the given line that faces the given point
	public static Vec2 FacingNormal(Vec2 _intersectionOriginPoint, Vec2 _intersectionEndPoint, Vec2 _vectorFrom)
	{
		Vec2 intersectionMovement = Difference(_intersectionEndPoint, _intersectionOriginPoint);
		Vec2 perpendicular = Vec2.Perpendicular(intersectionMovement);
		Vec2 fromMovement = Difference(_vectorFrom, _intersectionOriginPoint);
		float dotProduct = perpendicular.Dot(fromMovement);
		// The normal is flipped toward _vectorFrom. A point lying on the line gives dot 0 and
		// keeps the unflipped perpendicular.
		if (dotProduct < 0)
			perpendicular = Vec2.Negated(perpendicular);
		// A zero-length line yields {0,0} here, because Normalize leaves that vector unchanged.
		perpendicular.Normalize();
		return perpendicular;
	}
	// returns how much the distance between two points changes when both are moved
	public static float LengthDelta(Vec2 _pointFrom, Vec2 _pointInDirection, Vec2 _intersectionPoint1, Vec2 _intersectionPoint2)
	{
		// Returns |(from + dir) - p2| - |from - p1|. Example: from (0,0), p1 (3,4), dir (0,0), p2
		// (6,8) gives 10 - 5 = 5.
		Vec2 movement = Difference(_pointFrom, _intersectionPoint1);
		float originalDistance = movement.Length;
		movement.Add(_pointInDirection);
		movement.Subtract(_intersectionPoint2);
		return movement.Length - originalDistance;

	}
	// splits the given range between two bodies along the line between them, weighted by their masses
	public static void SplitByMass(float _min, float _max, Vec2 _position1, float _mass1, Vec2 _position2, float _mass2, out Vec2 _result1, out Vec2 _result2)
	{
		float totalMass = _mass1 + _mass2;
		// With no total mass there is nothing to weight by, so both results are {0,0} instead of a
		// division by zero.
		if (totalMass > 0)
		{
			float range = _max - _min;
			Vec2 direction = Difference(_position2, _position1);
			direction.Normalize();
			// Each body takes the other body's mass fraction, so the lighter body moves further.
			// Example: range 10 with masses 1 and 3 gives share1 7.5 and share2 2.5. Body 1 is
			// pushed away from body 2 and body 2 away from body 1. Coincident positions give a
			// zero direction, so both results are {0,0}.
			float share1 = _mass2 / totalMass * range;
			float share2 = _mass1 / totalMass * range;
			_result1 = Scaled(direction, -share1);
			_result2 = Scaled(direction, share2);
			return;
		}
		_result1 = new Vec2(0,0);
		_result2 = new Vec2(0,0);
	}
}

struct BoundingBox
{
	private bool down;
	// first corner
	private float x1, y1;
	private long elapsedTime;
	// second corner
	private float x2, y2;
	//initialisation
	public BoundingBox(bool _down, float _x1, float _y1, long _elapsedTime, float _x2, float _y2)
	{
		// The corners may be given in either order; MinX, MinY, Width and Height come out the same
		// whichever corner is which.
		down = _down;
		x1 = _x1;
		y1 = _y1;
		elapsedTime = _elapsedTime;
		x2 = _x2;
		y2 = _y2;
	}
	public bool IsDown { get { return (down);  } }
	public float X1 { get { return (x1);  } set { x1 = value; } }
	public float Y1 { get { return (y1);  } set { y1 = value; } }
	public long ElapsedTime { get { return (elapsedTime);  } }
	public float X2 { get { return (x2);  } set { x2 = value; } }
	public float Y2 { get { return (y2);  } set { y2 = value; } }
	// return the left boundary
	public float MinX { get { return (System.Math.Min(x2, x1));  } }
	// return the upper boundary
	public float MinY { get { return (System.Math.Min(y2, y1)); } }
	// return the dimensions
	public float Width { get { return (System.Math.Abs(x2 - x1));  } }
	public float Height {get { return (System.Math.Abs(y2 - y1)); } }
	// offset the box
	public void Translate(float _byX, float _byY)
	{
		x1 += _byX;
		y1 += _byY;
		x2 += _byX;
		y2 += _byY;
	}
}
/// <summary>
/// Keeps the source nodes and their transformed copies in two lists of equal length. Link indices
/// point into both lists. Nodes are never removed, so an index stays valid once it has been handed
/// out.
/// </summary>
class Scene
{
	/// <summary>
	/// Returns the number of nodes that are currently stored
	/// </summary>
	public uint NodeCount { get { return ((uint)myNodes.Count); } }
	/// <summary>
	/// Returns the node with the given index
	/// Returns null if the index is out of range
	/// </summary>
	public Point3 GetNode(uint _index)
	{
		if (_index >= myNodes.Count)
			return (null);
		return (myNodes[(int)_index]);
	}
	/// <summary>
	/// Returns the transformed node with the given index
	/// Returns null if the index is out of range
	/// </summary>
	public Point3 GetTransformedNode(uint _index)
	{
		if (_index >= myNodes.Count)
			return (null);
		return (myTransformedNodes[(int)_index]);
	}
	/// <summary>
	/// Returns the number of links that are currently stored
	/// </summary>
	public uint LinkCount { get { return ((uint)myLinks.Count); } }
	/// <summary>
	/// Returns the transformed end points of the link with the given index, or two zero vectors
	/// if the given index does not reference an existing link.
	/// </summary>
	public void GetLinkEndpoints(uint _index, out Vec2 _p1, out Vec2 _p2)
	{
		// no such line data
		if (_index >= myLinks.Count)
		{
			_p1 = new Vec2();
			_p2 = new Vec2();
			return;
		}
		Link result = myLinks[(int)_index];
		_p1 = new Vec2(myTransformedNodes[(int)result.StartIndex].X, myTransformedNodes[(int)result.StartIndex].Y);
		_p2 = new Vec2(myTransformedNodes[(int)result.EndIndex].X, myTransformedNodes[(int)result.EndIndex].Y);
	}
	/// <summary>
	/// Puts a node into the storage and returns its index
	/// </summary>
	public uint AddNode(Point3 _node)
	{
		// The returned index is the node's position in both lists. The node object itself goes
		// into myNodes, so a subclass keeps its DrawNode override. The transformed list gets a
		// separate plain Point3, so transforming never alters the source node.
		uint result = (uint)myNodes.Count;
		myNodes.Add(_node);
		myTransformedNodes.Add(new Point3(_node.X, _node.Y, _node.Z));
		return (result);
	}
	/// <summary>
	/// Puts a link into the storage which refers to two stored nodes
	/// </summary>
	public void AddLink(Link _link)
	{
		// sanity check - refering to existing vertices, of course
		if (_link.StartIndex >= myNodes.Count)
			return;
		if (_link.EndIndex >= myNodes.Count)
			return;
		// Only links whose two ends refer to nodes already stored get here; any other link is
		// dropped silently. Add nodes before the links that use them.
		myLinks.Add(_link);
	}

	public AffineMatrix Transform
	{
		set
		{
			// Until this is set the transform is default(AffineMatrix), which is all zeros, not
			// identity, and maps every node to (0,0,0).
			myTransform = value;
		}
	}
	/// <summary>
	/// Transforms all nodes by the current transformation
	/// </summary>
	public void ApplyTransform()
	{
		// TransformPoint returns a new Point3, so each entry is replaced and the source nodes stay
		// untouched.
		for (int index = 0; index < myNodes.Count; index++)
			myTransformedNodes[index] = myTransform.TransformPoint(myNodes[index]);
	}
	/// <summary>
	/// Transforms all nodes and applies perspective for the given depth
	/// <param name="_depth">Z-axis dependent scaling.</param>
	/// <param name="_translate">Whether to move the nodes by the depth first.</param>
	/// </summary>
	public void ApplyCamera(float _depth, bool _translate)
	{
		AffineMatrix translation = default(AffineMatrix);
		AffineMatrix combined = default(AffineMatrix);
		if (_translate)
		{
			// The depth shift is composed after the scene transform. With it, a node at z 0 lands
			// at Z = depth, and the perspective step below leaves its X and Y unscaled.
			translation.MakeTranslation(0.0f, 0.0f, _depth);
			AffineMatrix.Multiply(myTransform, translation, out combined);
		}
		else
			combined.CopyFrom(myTransform);
		for (int index = 0; index < myNodes.Count; index++)
		{
			myTransformedNodes[index] = combined.TransformPoint(myNodes[index]);
			// Perspective is applied only to the fresh transformed copy, so calling this again
			// starts from the untransformed nodes each time.
			myTransformedNodes[index].ApplyPerspective(_depth);
		}
	}
	/// <summary>
	/// Draws all links and then all nodes at their transformed positions
	/// </summary>
	/// <param name="_target">Rendering target.</param>
	/// <param name="_alpha">The opacity to draw with.</param>
	public void Draw(IRenderTarget _target, float _alpha = 1.0f)
	{
		// iterate across all lines and render them
		for (int index = 0; index < myLinks.Count; index++)
		{
			// Links are drawn before nodes, so nodes are drawn over the ends of their links.
			Link line = myLinks[index];
			Point3 v1 = myTransformedNodes[(int)line.StartIndex];
			Point3 v2 = myTransformedNodes[(int)line.EndIndex];
			line.DrawLink(_target, v1.X, v1.Y, v2.X, v2.Y, _alpha);
		}
		// DrawNode is called on the source node because the transformed list holds plain Point3
		// objects whose DrawNode does nothing. Only the position comes from the transformed list.
		for (int index = 0; index < myNodes.Count; index++)
			myNodes[index].DrawNode(_target, myTransformedNodes[index].X, myTransformedNodes[index].Y, _alpha);
	}

	// the transformed nodes
	System.Collections.Generic.List<Point3> myTransformedNodes = new System.Collections.Generic.List<Point3>();
	// the collection filled with nodes
	System.Collections.Generic.List<Point3> myNodes = new System.Collections.Generic.List<Point3>();
	// the collection filled with links
	System.Collections.Generic.List<Link> myLinks = new System.Collections.Generic.List<Link>();
	// the transformation applied to the nodes
	AffineMatrix myTransform = default(AffineMatrix);
};
/// <summary>
/// A 4x3 matrix used with row vectors. Rows 1 to 3 hold the linear part and row 4 holds the
/// translation, so a point transforms as p * M + row4. default(AffineMatrix) is all zeros, so call
/// SetIdentity before composing onto it.
/// </summary>
struct AffineMatrix
{
	// our data which is part of the matrix: [4,3]
	float m11;
	float m12;
	float m13;

	float m21;
	float m22;
	float m23;

	float m31;
	float m32;
	float m33;

	float m41;
	float m42;
	float m43;

	// initializes a transformation as:
	///  1  0  0
	///  0  1  0
	///  0  0  1
	///  0  0  0
	public void SetIdentity()
	{
		m11 = 1.0f;
		m12 = 0.0f;
		m13 = 0.0f;
		m21 = 0.0f;
		m22 = 1.0f;
		m23 = 0.0f;
		m31 = 0.0f;
		m32 = 0.0f;
		m33 = 1.0f;
		m41 = 0.0f;
		m42 = 0.0f;
		m43 = 0.0f;
	}

	public void Translate(float _x, float _y, float _z)
	{
		// The change is multiplied on after the current matrix, so it acts after everything
		// already in it. Example: Translate(10,0,0) and then ScaleUniform(2) sends the origin to
		// (20,0,0).
		AffineMatrix changeBy = default(AffineMatrix);
		AffineMatrix newMatrix = default(AffineMatrix);
		changeBy.MakeTranslation(_x, _y, _z);
		Multiply(this, changeBy, out newMatrix);
		CopyFrom(newMatrix);
	}

	public void ScaleUniform(float _scale)
	{
		Scale(_scale, _scale, _scale);
	}

	public void Scale(float _x, float _y, float _z)
	{
		AffineMatrix changeBy = default(AffineMatrix);
		AffineMatrix newMatrix = default(AffineMatrix);
		changeBy.MakeScale(_x, _y, _z);
		Multiply(this, changeBy, out newMatrix);
		CopyFrom(newMatrix);
	}

	public void RotateX(float _rotate)
	{
		AffineMatrix changeBy = default(AffineMatrix);
		AffineMatrix newMatrix = default(AffineMatrix);
		changeBy.MakeRotationX(_rotate);
		Multiply(this, changeBy, out newMatrix);
		CopyFrom(newMatrix);
	}

	public void RotateY(float _rotate)
	{
		AffineMatrix changeBy = default(AffineMatrix);
		AffineMatrix newMatrix = default(AffineMatrix);
		changeBy.MakeRotationY(_rotate);
		Multiply(this, changeBy, out newMatrix);
		CopyFrom(newMatrix);
	}

	public void RotateZ(float _rotate)
	{
		AffineMatrix changeBy = default(AffineMatrix);
		AffineMatrix newMatrix = default(AffineMatrix);
		changeBy.MakeRotationZ(_rotate);
		Multiply(this, changeBy, out newMatrix);
		CopyFrom(newMatrix);
	}

	public Point3 TransformPoint(Point3 _vector)
	{
		// Row-vector convention: x, y and z weight the rows and row 4 is added as the translation.
		return (new Point3(_vector.X * m11 + _vector.Y * m21 + _vector.Z * m31 + m41,
					   _vector.X * m12 + _vector.Y * m22 + _vector.Z * m32 + m42,
					   _vector.X * m13 + _vector.Y * m23 + _vector.Z * m33 + m43));
	}

	public void MakeTranslation(float _x, float _y, float _z)
	{
		m11 = 1.0f;
		m12 = 0.0f;
		m13 = 0.0f;
		m21 = 0.0f;
		m22 = 1.0f;
		m23 = 0.0f;
		m31 = 0.0f;
		m32 = 0.0f;
		m33 = 1.0f;
		m41 = _x;
		m42 = _y;
		m43 = _z;
	}

	public void MakeScale(float _x, float _y, float _z)
	{
		m11 = _x;
		m12 = 0.0f;
		m13 = 0.0f;
		m21 = 0.0f;
		m22 = _y;
		m23 = 0.0f;
		m31 = 0.0f;
		m32 = 0.0f;
		m33 = _z;
		m41 = 0.0f;
		m42 = 0.0f;
		m43 = 0.0f;
	}

	public void MakeRotationX(float _x)
	{
		// convert the rotation to radians
		float sin = (float)Math.Sin(MathUtil.ToRadians(_x));
		float cos = (float)Math.Cos(MathUtil.ToRadians(_x));

		m11 = 1.0f;
		m12 = 0.0f;
		m13 = 0.0f;
		m21 = 0.0f;
		m22 = cos;
		m23 = sin;
		m31 = 0.0f;
		m32 = -sin;
		m33 = cos;
		m41 = 0.0f;
		m42 = 0.0f;
		m43 = 0.0f;
	}

	public void MakeRotationY(float _y)
	{
		// convert the rotation to radians
		float sin = (float)Math.Sin(MathUtil.ToRadians(_y));
		float cos = (float)Math.Cos(MathUtil.ToRadians(_y));

		m11 = cos;
		m12 = 0.0f;
		m13 = -sin;
		m21 = 0.0f;
		m22 = 1.0f;
		m23 = 0.0f;
		m31 = sin;
		m32 = 0.0f;
		m33 = cos;
		m41 = 0.0f;
		m42 = 0.0f;
		m43 = 0.0f;
	}

	public void MakeRotationZ(float _z)
	{
		// convert the rotation to radians
		float sin = (float)Math.Sin(MathUtil.ToRadians(_z));
		float cos = (float)Math.Cos(MathUtil.ToRadians(_z));

		m11 = cos;
		m12 = sin;
		m13 = 0.0f;
		m21 = -sin;
		m22 = cos;
		m23 = 0.0f;
		m31 = 0.0f;
		m32 = 0.0f;
		m33 = 1.0f;
		m41 = 0.0f;
		m42 = 0.0f;
		m43 = 0.0f;
	}

	/// <summary>
	/// Combines two transformations so that the first one is applied before the second one
	/// </summary>
	public static void Multiply(AffineMatrix _m1, AffineMatrix _m2, out AffineMatrix _result)
	{
		// _m1 is applied first and _m2 second. The translation row of _m1 is carried through _m2's
		// linear part, and then _m2's own translation is added.
		_result.m11 = _m1.m11 * _m2.m11 + _m1.m12 * _m2.m21 + _m1.m13 * _m2.m31;
		_result.m12 = _m1.m11 * _m2.m12 + _m1.m12 * _m2.m22 + _m1.m13 * _m2.m32;
		_result.m13 = _m1.m11 * _m2.m13 + _m1.m12 * _m2.m23 + _m1.m13 * _m2.m33;

		_result.m21 = _m1.m21 * _m2.m11 + _m1.m22 * _m2.m21 + _m1.m23 * _m2.m31;
		_result.m22 = _m1.m21 * _m2.m12 + _m1.m22 * _m2.m22 + _m1.m23 * _m2.m32;
		_result.m23 = _m1.m21 * _m2.m13 + _m1.m22 * _m2.m23 + _m1.m23 * _m2.m33;

		_result.m31 = _m1.m31 * _m2.m11 + _m1.m32 * _m2.m21 + _m1.m33 * _m2.m31;
		_result.m32 = _m1.m31 * _m2.m12 + _m1.m32 * _m2.m22 + _m1.m33 * _m2.m32;
		_result.m33 = _m1.m31 * _m2.m13 + _m1.m32 * _m2.m23 + _m1.m33 * _m2.m33;

		_result.m41 = _m1.m41 * _m2.m11 + _m1.m42 * _m2.m21 + _m1.m43 * _m2.m31 + _m2.m41;
		_result.m42 = _m1.m41 * _m2.m12 + _m1.m42 * _m2.m22 + _m1.m43 * _m2.m32 + _m2.m42;
		_result.m43 = _m1.m41 * _m2.m13 + _m1.m42 * _m2.m23 + _m1.m43 * _m2.m33 + _m2.m43;
	}

	public void CopyFrom(AffineMatrix _other)
	{
		m11 = _other.m11;
		m12 = _other.m12;
		m13 = _other.m13;
		m21 = _other.m21;
		m22 = _other.m22;
		m23 = _other.m23;
		m31 = _other.m31;
		m32 = _other.m32;
		m33 = _other.m33;
		m41 = _other.m41;
		m42 = _other.m42;
		m43 = _other.m43;
	}
}

class Point3
{
	public float X;
	public float Y;
	public float Z;

	public Point3(float _x, float _y, float _z)
	{
		X = _x;
		Y = _y;
		Z = _z;
	}

	public Point3(float _angle, float _length)
	{
		X = MathUtil.SinOffset(_angle, _length);
		Y = MathUtil.CosOffset(_angle, _length);
		Z = 0.0f;
	}

	public void Set(float _x, float _y, float _z)
	{
		X = _x;
		Y = _y;
		Z = _z;
	}

	public void SetPolar(float _angle, float _length)
	{
		X = MathUtil.SinOffset(_angle, _length);
		Y = MathUtil.CosOffset(_angle, _length); 
		Z = 0.0f;
	}

	/// <summary>
	/// Applies the perspective for the given depth to the current coordinates
	/// </summary>
	public void ApplyPerspective(float _depth)
	{
		// A zero Z would divide by zero, so it is nudged to a tiny positive value. Points there
		// project very far out instead of to infinity or NaN. Example: depth 100, X 50, Z 200
		// gives X 25.
		if (Z == 0.0f)
			Z = 0.000001f;
		X = _depth * X / Z;
		Y = _depth * Y / Z;
	}

	public Vec2 ToVector2()
	{
		return (new Vec2(X, Y));
	}

	public Vec2 Offset(Vec2 _by)
	{
		return (new Vec2(X + _by.X, Y + _by.Y));
	}

	/// <summary>
	/// Draws the node at the given position
	/// </summary>
	public virtual void DrawNode(IRenderTarget _target, float _x, float _y, float _alpha)
	{
	}
};
class Link
{
	uint startIndex;
	uint endIndex;

	public Link(uint _startIndex, uint _endIndex)
	{
		startIndex = _startIndex;
		endIndex = _endIndex;
	}

	public uint StartIndex { get { return (startIndex);  } }
	public uint EndIndex { get { return (endIndex);  } }

	/// <summary>
	/// Draws the link between the given points
	/// </summary>
	public virtual void DrawLink(IRenderTarget _target, float _x1, float _y1, float _x2, float _y2, float _alpha)
	{
	}
};
class ArcLink : Link
{
	public uint Image;
	public float Width;

	public ArcLink(uint _startIndex, uint _endIndex, uint _image, float _width) : base(_startIndex, _endIndex)
	{
		Image = _image;
		Width = _width;
	}

	public override void DrawLink(IRenderTarget _target, float _x1, float _y1, float _x2, float _y2, float _alpha)
	{
		_target.DrawStretched(Image, _x1, _y1, _x2, _y2, Width, new RgbaColor(_alpha));
	}
};
class ColoredArcLink : ArcLink
{
	public RgbaColor Tint;

	public ColoredArcLink(uint _startIndex, uint _endIndex, uint _image, float _width, RgbaColor _tint) : base(_startIndex, _endIndex, _image, _width)
	{
		Tint = _tint;
	}

	public override void DrawLink(IRenderTarget _target, float _x1, float _y1, float _x2, float _y2, float _alpha)
	{
		_target.DrawStretched(Image, _x1, _y1, _x2, _y2, Width, Tint.ScaleAlpha(_alpha));
	}
};
class CircleNode : Point3
{
	public uint Image;
	public float Size;

	public CircleNode(float _x, float _y, float _z, uint _image, float _size) : base(_x, _y, _z)
	{
		Image = _image;
		Size = _size;
	}

	public CircleNode(float _angle, float _length, uint _image, float _size) : base(_angle, _length)
	{
		Image = _image;
		Size = _size;
	}

	public override void DrawNode(IRenderTarget _target, float _x, float _y, float _alpha)
	{
		_target.DrawQuad(Image, _x, _y, Size, new RgbaColor(_alpha));
	}
};
class ColoredCircleNode : CircleNode
{
	public RgbaColor Tint;

	public ColoredCircleNode(float _x, float _y, float _z, uint _image, float _size, RgbaColor _tint) : base(_x, _y, _z, _image, _size)
	{
		Tint = _tint;
	}

	public ColoredCircleNode(float _angle, float _length, uint _image, float _size, RgbaColor _tint) : base(_angle, _length, _image, _size)
	{
		Tint = _tint;
	}

	public override void DrawNode(IRenderTarget _target, float _x, float _y, float _alpha)
	{
		_target.DrawQuad(Image, _x, _y, Size, Tint.ScaleAlpha(_alpha));
	}
};

class SoundBuffer
{
	SoundDataFormat format;
	// samples per second
	int sampleRate;
	byte[] data; 

	/// <summary>
	/// Allocate a new sound buffer with enough memory for _dataSize sound bytes.
	/// </summary>
	public SoundBuffer(SoundDataFormat _format, int _samplesPerSecond, int _dataSize)
	{
		sampleRate = _samplesPerSecond;
		format = _format;
		data = new byte[_dataSize];
	}

	/// <summary>
	/// Create a sound buffer with the given data.
	/// </summary>
	internal SoundBuffer(SoundDataFormat _format, int _samplesPerSecond, byte[] _data)
	{
		// Keeps the caller's array itself, not a copy, so later changes through either reference
		// are visible to both.
		sampleRate = _samplesPerSecond;
		format = _format;
		data = _data;
	}

	/// <summary>
	/// Retrieve the data format of the sound.
	/// </summary>
	public SoundDataFormat Format { get { return (format);  } }
	/// <summary>
	/// Retrieve the number of bits (bps) each sample takes.
	/// </summary>
	public int BitsPerSample
	{
		get
		{
			// Any format other than the four known ones throws, as does the Channels getter below.
			if ((Format == SoundDataFormat.Mono16) || (Format == SoundDataFormat.Stereo16))
				return (16);
			if ((Format == SoundDataFormat.Mono8) || (Format == SoundDataFormat.Stereo8))
				return (8);
			throw (new EngineException("Bad sound data format " + Format.ToString()));
		}
	}

	/// <summary>
	/// Retrieve the number of channels the sound has.
	/// </summary>
	public int Channels
	{
		get
		{
			if ((Format == SoundDataFormat.Mono8) || (Format == SoundDataFormat.Mono16))
				return (1);
			if ((Format == SoundDataFormat.Stereo8) || (Format == SoundDataFormat.Stereo16))
				return (2);
			throw (new EngineException("Bad sound data format " + Format.ToString()));
		}
	}

	/// <summary>
	/// Retrieve the sample rate in hz.
	/// </summary>
	public int SampleRate { get { return (sampleRate);  } }

	/// <summary>
	/// Access the underlying data.
	/// </summary>
	public byte[] Data { get { return (data);  } }
	/// <summary>
	/// Retrieve the size of the data in bytes.
	/// </summary>
	public int Length { get { return (data.Length);  } }
	/// <summary>
	/// XOR-Decrypt the whole sound data.
	/// </summary>
	public void ApplyXorMask()
	{
		byte[] key = new byte[] {
			(byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00
		};
		// just run through it
		for (uint _index = 0; _index < data.Length; _index++)
			data[_index] = (byte)(data[_index] ^ key[_index % key.Length]);
	}
	
	/// <summary>
	/// Fills the sound data with random bytes.
	/// </summary>
	public void FillRandom()
	{
		Random rnd = new Random();
		rnd.NextBytes(data);
	}

	/// <summary>
	/// Calculates the format from the number of channels and bits (bit depth)
	/// </summary>
	public static SoundDataFormat GetFormat(int _channels, int _bits)
	{
		// This is the inverse of BitsPerSample and Channels: only 1 or 2 channels with 8 or 16
		// bits are accepted, and anything else throws.
		if (_channels == 1)
		{
			if (_bits == 8)
				return (SoundDataFormat.Mono8);
			if (_bits == 16)
				return (SoundDataFormat.Mono16);
			throw (new EngineException("Sound data must be 8 bits or 16 bits, not " + _bits));
		}
		if (_channels == 2)
		{
			if (_bits == 8)
				return (SoundDataFormat.Stereo8);
			if (_bits == 16)
				return (SoundDataFormat.Stereo16);
			throw (new EngineException("Sound data must be 8 bits or 16 bits, not " + _bits));
		}
		throw(new EngineException("Internal format can only support 1 channel (mono) and 2 channels (stereo), not " + _channels));
	}
};
class SpriteBatch : IRenderTarget
{
	/// <summary>
	/// One quad has 4 vertices. Positions and texture coordinates each take 8 floats (x,y per
	/// vertex). Indices take 6 values (two triangles). Colors take 16 bytes (RGBA per vertex).
	/// </summary>
	const int FloatsPerQuad = 8;
	const int IndicesPerQuad = 6;
	const int ColorBytesPerQuad = 16;
	string name;
	uint sheetId;
	TextStyle style;
	bool tinted;
	// maximum of quads the buffers currently hold space for (4 vertices per quad)
	uint capacity = 0;
	float[] positions;
	float[] texCoords;
	byte[] colors;
	ushort[] indices;
	SpriteSheet sheet;
	// number of quads in buffer
	uint quadCount;
	RgbaColor tint = new RgbaColor(255, 255, 255, 255);

	public SpriteBatch(string _name, uint _capacity, bool _allocate = true)
	{
		name = _name;
		// Buffers are always sized here; a capacity of 0 is allowed and grows on the first quad.
		Allocate(_capacity);
	}
	// starts a new batch for the given sheet
	public void Begin(uint _sheetId, TextStyle _style)
	{
		sheetId = _sheetId;
		style = _style;
		tinted = false;
		tint = new RgbaColor(255, 255, 255, 255);
		// Only the count is reset. Old buffer contents stay and are overwritten as new quads are
		// added. The sheet lookup may yield null, which is handled where the sheet is used.
		quadCount = 0;
		sheet = SessionRunner.Instance.ActiveWindow.GetSheet(_sheetId);
	}
	// starts a new tinted batch for the given sheet
	public void BeginTinted(uint _sheetId, TextStyle _style, RgbaColor _tint)
	{
		sheetId = _sheetId;
		style = _style;
		tinted = true;
		tint = _tint;
		quadCount = 0;
		sheet = SessionRunner.Instance.ActiveWindow.GetSheet(_sheetId);
	}

	public uint SheetId { get { return (sheetId);  } }
	public TextStyle Style { get { return (style);  } }
	public bool IsTinted { get { return (tinted);  } }
	public RgbaColor Tint { get { return (tint);  } }
	internal float[] Positions { get { return (positions);  } }
	internal float[] TexCoords { get { return (texCoords);  } }
	internal byte[] Colors { get { return (colors);  } }
	internal ushort[] Indices { get { return (indices);  } }
	internal uint QuadCount { get { return (quadCount);  } }
	/// <summary>
	/// Draw the first image of the sheet at the given position, scaled by _scale
	/// </summary>
	public void DrawSheet(float _x, float _y, float _scale)
	{
		if ((sheet != null) && (sheet.Count > 0))
			AddRect(uint.MaxValue, _x, _y, sheet[0u].SourceWidth * _scale, sheet[0u].SourceHeight * _scale, new RgbaColor(255, 255, 255, 255));
	}
	/// <summary>
	/// Draw a _size sized image centered at the given position
	/// </summary>
	public void DrawQuad(uint _image, float _x, float _y, float _size)
	{
		// distance from the center is half the size
		float dist = _size/2;
		AddRect(_image, _x - dist, _y - dist, _size, _size, new RgbaColor(255, 255, 255, 255));
	}
	/// <summary>
	/// Draw an image stretched between the two given points with the given width
	/// </summary>
	public void DrawStretched(uint _image, float _x, float _y, float _x2, float _y2, float _width)
	{
		float angle = MathUtil.AngleOf(_x2 - _x, _y2 - _y);
		float length = MathUtil.Magnitude(_x2 - _x, _y2 - _y);
		// The anchor is placed at half the width and the full length. The image therefore spans
		// the whole distance, and (_x, _y) lies on the centre of one short edge.
		AddRotated(_image, _x, _y, angle, _width, length, _width / 2, length, new RgbaColor(255, 255, 255, 255));
	}
	public void DrawQuad(uint _image, float _x, float _y, float _size, RgbaColor _color)
	{
		float dist = _size/2;
		AddRect(_image, _x - dist, _y - dist, _size, _size, _color);
	}
	public void DrawStretched(uint _image, float _x, float _y, float _x2, float _y2, float _width, RgbaColor _color)
	{
		float angle = MathUtil.AngleOf(_x2 - _x, _y2 - _y);
		float length = MathUtil.Magnitude(_x2 - _x, _y2 - _y);
		AddRotated(_image, _x, _y, angle, _width, length, _width / 2, length, _color);
	}
	public void DrawStretched(uint _image, float _x, float _y, float _x2, float _y2, float _width, RgbaColor _start, RgbaColor _end)
	{
		float angle = MathUtil.AngleOf(_x2 - _x, _y2 - _y);
		float length = MathUtil.Magnitude(_x2 - _x, _y2 - _y);
		// The last two vertices sit on the anchor edge (their y offset is height - origin = 0), so
		// _start colors the (_x, _y) end and _end the far end.
		AddRotated(_image, _x, _y, angle, _width, length, _width / 2, length, _end, _end, _start, _start);
	}
	public void DrawFrame(uint _image, float _x, float _y)
	{
		DrawFrameColored(_image, _x, _y, new RgbaColor(255, 255, 255, 255));
	}
	public void DrawRotated(uint _image, float _x, float _y, float _angle, float _scale)
	{
		DrawRotatedColored(_image, _x, _y, _angle, _scale, new RgbaColor(255, 255, 255, 255));
	}
	public void DrawRotated(uint _image, float _x, float _y, float _angle, float _scaleX, float _scaleY)
	{
		DrawRotatedColored(_image, _x, _y, _angle, _scaleX, _scaleY, new RgbaColor(255, 255, 255, 255));
	}
	/// <summary>
	/// Draw an image at the given position, placed by its origin
	/// </summary>
	public void DrawFrameColored(uint _image, float _x, float _y, RgbaColor _color)
	{
		// Without a sheet, or with an image number past its end, a 10 by 10 quad centred on the
		// position is drawn instead.
		float tileWidth = 10.0f;
		float tileHeight = 10.0f;
		float originX = 5.0f;
		float originY = 5.0f;
		if ((sheet != null) && (_image < sheet.Count))
		{
			tileWidth = sheet[_image].Width;
			tileHeight = sheet[_image].Height;
			originX = sheet[_image].OriginX;
			originY = sheet[_image].OriginY;
		}
		AddRect(_image, _x - originX, _y - originY, tileWidth, tileHeight, _color);
	} 
	/// <summary>
	/// Draw an image at the given position, placed by its origin and scaled by _scale
	/// </summary>
	public void DrawRotatedColored(uint _image, float _x, float _y, float _angle, float _scale, RgbaColor _color)
	{
		float tileWidth = 10.0f;
		float tileHeight = 10.0f;
		float originX = 5.0f;
		float originY = 5.0f;
		if ((sheet != null) && (_image < sheet.Count))
		{
			tileWidth = sheet[_image].Width * _scale;
			tileHeight = sheet[_image].Height * _scale;
			originX = sheet[_image].OriginX * _scale;
			originY = sheet[_image].OriginY * _scale;
		}
		AddRotated(_image, _x, _y, _angle, tileWidth, tileHeight, originX, originY, _color);
	}

	public void DrawRotatedColored(uint _image, float _x, float _y, float _angle, float _scaleX, float _scaleY, RgbaColor _color)
	{
		float tileWidth = 10.0f;
		float tileHeight = 10.0f;
		float originX = 5.0f;
		float originY = 5.0f;
		if ((sheet != null) && (_image < sheet.Count))
		{
			tileWidth = sheet[_image].Width * _scaleX;
			tileHeight = sheet[_image].Height * _scaleY;
			originX = sheet[_image].OriginX * _scaleX;
			originY = sheet[_image].OriginY * _scaleY;
		}
		AddRotated(_image, _x, _y, _angle, tileWidth, tileHeight, originX, originY, _color);
	}
	public void DrawRectColored(uint _image, float _x, float _y, float _xsize, float _ysize, RgbaColor _color)
	{
		AddRect(_image, _x, _y, _xsize, _ysize, _color, _color, _color, _color);
	}

	public void DrawRectGradient(uint _image, float _x, float _y, float _xsize, float _ysize, RgbaColor _topLeft, RgbaColor _topRight, RgbaColor _bottomLeft, RgbaColor _bottomRight)
	{
		AddRect(_image, _x, _y, _xsize, _ysize, _topLeft, _topRight, _bottomLeft, _bottomRight);
	}
	// hands the collected quads to the renderer
	public void Accept(Renderer2 _renderer)
	{
		// An empty batch issues no draw call.
		if (quadCount == 0)
			return;
		_renderer.DrawBatch(this);
	}

	private void AddRect(uint _image, float _x, float _y, float _xsize, float _ysize, RgbaColor _color)
	{
		AddRect(_image, _x, _y, _xsize, _ysize, _color, _color, _color, _color);
	}

	private void AddRect(uint _image, float _x, float _y, float _xsize, float _ysize, RgbaColor _color, RgbaColor _color2, RgbaColor _color3, RgbaColor _color4)
	{
		AddQuad(_image, _x, _y, _x + _xsize, _y, _x, _y + _ysize, _x + _xsize, _y + _ysize, _color, _color2, _color3, _color4);
	}

	private void AddRotated(uint _image, float _x, float _y, float _angle, float _width, float _height, float _originX, float _originY, RgbaColor _color)
	{
		AddRotated(_image, _x, _y, _angle, _width, _height, _originX, _originY, _color, _color, _color, _color);
	}

	private void AddRotated(uint _image, float _x, float _y, float _angle, float _width, float _height, float _originX, float _originY, RgbaColor _color, RgbaColor _color2, RgbaColor _color3, RgbaColor _color4)
	{
		double radians = MathUtil.ToRadians(_angle);
		float cos = (float)System.Math.Cos(radians);
		float sin = (float)System.Math.Sin(radians);
		// corners relative to the origin
		float x1 = -_originX;
		float y1 = -_originY;
		float x2 = _width - _originX;
		float y2 = -_originY;
		float x3 = -_originX;
		float y3 = _height - _originY;
		float x4 = _width - _originX;
		float y4 = _height - _originY;
		// Each corner is offset from the origin, rotated by the standard 2D rotation and then
		// moved to (_x, _y). Example: width and height 10 with origin (5,5) at angle 0 gives
		// corners (_x-5,_y-5) to (_x+5,_y+5).
		AddQuad(_image,
			_x + x1 * cos - y1 * sin, _y + x1 * sin + y1 * cos,
			_x + x2 * cos - y2 * sin, _y + x2 * sin + y2 * cos,
			_x + x3 * cos - y3 * sin, _y + x3 * sin + y3 * cos,
			_x + x4 * cos - y4 * sin, _y + x4 * sin + y4 * cos,
			_color, _color2, _color3, _color4);
	}
	// adds a quad with the given corners to the buffers
	private void AddQuad(uint _image, float _x, float _y, float _x2, float _y2, float _x3, float _y3, float _x4, float _y4, RgbaColor _color, RgbaColor _color2, RgbaColor _color3, RgbaColor _color4)
	{
		// texture coordinates of the image in the sheet
		float u0 = 0.0f;
		float v0 = 0.0f;
		float u1 = 1.0f;
		float v1 = 1.0f;
		// Without a sheet the quad maps the full 0 to 1 texture range.
		if (sheet != null)
			sheet.GetTexCoords(_image, out u0, out v0, out u1, out v1);
		// optinally resize the quad buffers for our quads (- each quad has 4 vertices!)
		if (quadCount == capacity)
		{
			// Growth is 10 percent with a floor of 10 quads. Example: capacity 0 becomes 10, 50
			// becomes 60, and 200 becomes 220.
			uint grow = capacity / 10;
			// arbitrary growth rule: at least 10 quads
			if (grow < 10)
				grow = 10;
			Allocate(capacity + grow);
		}
		// first vertice of our quad
		ushort firstVertex = (ushort)(quadCount * 4);
		// quad index
		uint firstFloat = quadCount * FloatsPerQuad;
		// index of first rgba integer of image
		uint firstColorOfQuad = quadCount * ColorBytesPerQuad;
		// vertice indices of our quad
		uint firstIndex = quadCount * IndicesPerQuad;
		// add vertex coordinates to our array
		positions[firstFloat] = _x;
		positions[firstFloat + 1] = _y;
		positions[firstFloat + 2] = _x2;
		positions[firstFloat + 3] = _y2;
		positions[firstFloat + 4] = _x3;
		positions[firstFloat + 5] = _y3;
		positions[firstFloat + 6] = _x4;
		positions[firstFloat + 7] = _y4;
		// texture coordinates needed to match up this 'quad' image with 2 triangles
		texCoords[firstFloat] = u0;
		// The corner order is top-left, top-right, bottom-left, bottom-right, matching the
		// positions AddRect passes in.
		texCoords[firstFloat + 1] = v0;
		texCoords[firstFloat + 2] = u1;
		texCoords[firstFloat + 3] = v0;
		texCoords[firstFloat + 4] = u0;
		texCoords[firstFloat + 5] = v1;
		texCoords[firstFloat + 6] = u1;
		texCoords[firstFloat + 7] = v1;
		// per-vertex colors are only stored when the batch is not tinted
		if (!IsTinted)
		{
			// In a tinted batch these bytes are left unwritten and the single Tint stands in for
			// per-vertex colors.
			SetColorAt(firstColorOfQuad, _color);
			SetColorAt(firstColorOfQuad + 4, _color2);
			SetColorAt(firstColorOfQuad + 8, _color3);
			SetColorAt(firstColorOfQuad + 12, _color4);
		}
		// add indexes, pointing to vertices (and indirectly also texture indexes) for rendering
		indices[firstIndex] = firstVertex;
		// The two triangles are (0,1,2) and (1,3,2), relative to the quad's first vertex. Together
		// they cover the quad without repeating the diagonal the wrong way.
		indices[firstIndex + 1] = (ushort)(firstVertex + 1);
		indices[firstIndex + 2] = (ushort)(firstVertex + 2);
		indices[firstIndex + 3] = (ushort)(firstVertex + 1);
		indices[firstIndex + 4] = (ushort)(firstVertex + 3);
		indices[firstIndex + 5] = (ushort)(firstVertex + 2);
		// Each quad uses four 16-bit vertex numbers, so the numbers stay distinct only up to 16384
		// quads in one batch.
		quadCount++;
	}

	private void SetColorAt(uint _position, RgbaColor _color)
	{
		colors[_position] = _color.Red;
		colors[_position + 1] = _color.Green;
		colors[_position + 2] = _color.Blue;
		colors[_position + 3] = _color.Alpha;
	}

	private void Allocate(uint _quadCapacity)
	{
		using (new TraceScope("Graphical Resources Adjustment", "Size allocated", ""))
		{
			// Array.Resize keeps the existing elements, so quads already added survive growth. All
			// four arrays must be sized together for the same quad capacity.
			if (positions == null)
				positions = new float[_quadCapacity * FloatsPerQuad];
			else
				System.Array.Resize<float>(ref positions, (int)_quadCapacity * FloatsPerQuad);
			if (texCoords == null)
				texCoords = new float[_quadCapacity * FloatsPerQuad];
			else
				System.Array.Resize<float>(ref texCoords, (int)_quadCapacity * FloatsPerQuad);

			if (indices == null)
				indices = new ushort[_quadCapacity * IndicesPerQuad];
			else
				System.Array.Resize<ushort>(ref indices, (int)_quadCapacity * IndicesPerQuad);

			if (colors == null)
				colors = new byte[_quadCapacity * ColorBytesPerQuad];
			else
				System.Array.Resize<byte>(ref colors, (int)_quadCapacity * ColorBytesPerQuad);

			capacity = _quadCapacity;
		}
	}
};
class ErrorHandler
{
	public void Report(System.Exception _e)
	{
		Application.Current.HandleException(_e);
	}
};
