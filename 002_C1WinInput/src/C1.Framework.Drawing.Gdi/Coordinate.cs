/*
 * A two-component float point kept in the base vector's data, with X at index 0 and Y at index 1,
 * and implicit conversion to and from System.Drawing.Point.
 */
using System.Linq;
using C1.Framework.Mathematics;
using System.Drawing;

namespace C1.Framework.Drawing.Gdi
{
	public sealed class Coordinate : Vector<float>
	{
		#region Constructors
		public Coordinate(float x, float y)
			: base(new float[] { x, y })
		{
		}
		#endregion

		#region Properties
		public float X
		{
			get { return _data[0]; }
			set { _data[0] = value; }
		}

		public float Y
		{
			get { return _data[1]; }
			set { _data[1] = value; }
		}
		#endregion

		#region Conversion operators from/to Point
		public static implicit operator Coordinate(Point value)
		{
			return new Coordinate(value.X, value.Y);
		}

		public static implicit operator Point(Coordinate value)
		{
			// The int casts truncate toward zero, so (2.7, -2.7) becomes (2, -2).
			return new Point((int)value.X, (int)value.Y);
		}
		#endregion
	}
}
