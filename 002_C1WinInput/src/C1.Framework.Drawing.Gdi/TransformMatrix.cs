/*
 * A 3x3 affine matrix for 2D points in row-vector form: a point (x, y, 1) multiplies from the
 * left, so the linear part is the top-left 2x2 block and the translation is the third row. Each
 * operation builds a small matrix and combines it with this one through LeftMultiply for
 * TransformOrder.Prepend or RightMultiply otherwise, and the overloads without an order append.
 * Explicit casts exchange the six elements with System.Drawing.Drawing2D.Matrix.
 */
using System;
using System.Linq;
using C1.Framework.Mathematics;
using System.Drawing.Drawing2D;

namespace C1.Framework.Drawing.Gdi
{
	public sealed class TransformMatrix : Matrix<float>
	{
		public TransformMatrix()
		{
			_data = new float[,]
			{
				{ 1, 0, 0 },
				{ 0, 1, 0 },
				{ 0, 0, 1 }
			};
		}

		/// <summary>
		/// Arguments follow the System.Drawing.Drawing2D.Matrix element order, so the explicit
		/// casts below pass values straight through; the third column stays 0, 0, 1 to keep the
		/// matrix affine.
		/// </summary>
		public TransformMatrix(
			float m11, float m12,
			float m21, float m22,
			float dx, float dy)
		{
			_data = new float[,]
			{
				{ m11, m12, 0 },
				{ m21, m22, 0 },
				{ dx, dy, 1 }
			};
		}

		public TransformMatrix(float dx, float dy)
		{
			_data = new float[,]
			{
				{ 1, 0, 0 },
				{ 0, 1, 0 },
				{ dx, dy, 1 }
			};
		}

		public TransformMatrix(float m11, float m12, float m21, float m22)
		{
			_data = new float[,]
			{
				{ m11, m12, 0 },
				{ m21, m22, 0 },
				{ 0, 0, 1 }
			};
		}

		#region Properties
		public float M11
		{
			get { return _data[0, 0]; }
			set { _data[0, 0] = value; }
		}

		public float M12
		{
			get { return _data[0, 1]; }
			set { _data[0, 1] = value; }
		}

		public float M21
		{
			get { return _data[1, 0]; }
			set { _data[1, 0] = value; }
		}

		public float M22
		{
			get { return _data[1, 1]; }
			set { _data[1, 1] = value; }
		}

		/// <summary>
		/// Translation sits in row 2 because points are row vectors: Transform adds Dx after x*M11
		/// + y*M21.
		/// </summary>
		public float Dx
		{
			get { return _data[2, 0]; }
			set { _data[2, 0] = value; }
		}

		public float Dy
		{
			get { return _data[2, 1]; }
			set { _data[2, 1] = value; }
		}
		#endregion

		#region Methods

		public void Rotate(float angle)
		{
			this.Rotate(angle, TransformOrder.Append);
		}

		public void Translate(float offsetX, float offsetY)
		{
			this.Translate(offsetX, offsetY, TransformOrder.Append);
		}

		public void Scale(float scaleX, float scaleY)
		{
			this.Scale(scaleX, scaleY, TransformOrder.Append);
		}

		public void Shear(float shearX, float shearY)
		{
			this.Shear(shearX, shearY, TransformOrder.Append);
		}

		public void XAxisReflect()
		{
			this.XAxisReflect(TransformOrder.Append);
		}

		public void YAxisReflect()
		{
			this.YAxisReflect(TransformOrder.Append);
		}

		public void SlashReflect()
		{
			this.SlashReflect(TransformOrder.Append);
		}

		public void BackslashReflect()
		{
			this.BackslashReflect(TransformOrder.Append);
		}

		public void Rotate(float angle, TransformOrder order)
		{
			// Degrees to radians. For 90 the matrix is about (0, 1; -1, 0), and Transform maps (1,
			// 0) to (0, 1); sin and cos are computed in float, so the zeros come out only
			// approximately.
			angle = angle * (float)Math.PI / 180;
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			TransformMatrix temp = new TransformMatrix(
				cos,
				sin,
				-sin,
				cos);
			if (order == TransformOrder.Prepend)
				LeftMultiply(temp);
			else
				RightMultiply(temp);
		}

		public void Translate(float offsetX, float offsetY, TransformOrder order)
		{
			TransformMatrix temp = new TransformMatrix(offsetX, offsetY);
			if (order == TransformOrder.Prepend)
			{
				LeftMultiply(temp);
			}
			else
			{
				RightMultiply(temp);
			}
		}

		public void Scale(float scaleX, float scaleY, TransformOrder order)
		{
			TransformMatrix temp = new TransformMatrix(
				scaleX, 0,
				0, scaleY);
			if (order == TransformOrder.Prepend)
			{
				LeftMultiply(temp);
			}
			else
			{
				RightMultiply(temp);
			}
		}

		public void Shear(float shearX, float shearY, TransformOrder order)
		{
			// Applied alone, this maps (x, y) to (x + y*shearX, x*shearY + y).
			TransformMatrix temp = new TransformMatrix(
				1, shearY,
				shearX, 1);
			if (order == TransformOrder.Prepend)
			{
				LeftMultiply(temp);
			}
			else
			{
				RightMultiply(temp);
			}
		}

		public void XAxisReflect(TransformOrder order)
		{
			TransformMatrix temp = new TransformMatrix(1, 0, 0, -1);
			if (order == TransformOrder.Prepend)
			{
				LeftMultiply(temp);
			}
			else
			{
				RightMultiply(temp);
			}
		}

		public void YAxisReflect(TransformOrder order)
		{
			TransformMatrix temp = new TransformMatrix(-1, 0, 0, 1);
			if (order == TransformOrder.Prepend)
			{
				LeftMultiply(temp);
			}
			else
			{
				RightMultiply(temp);
			}
		}

		public void SlashReflect(TransformOrder order)
		{
			// Swaps x and y, a reflection across the line y = x; the backslash form below maps (x,
			// y) to (-y, -x).
			TransformMatrix temp = new TransformMatrix(0, 1, 1, 0);
			if (order == TransformOrder.Prepend)
			{
				LeftMultiply(temp);
			}
			else
			{
				RightMultiply(temp);
			}
		}

		public void BackslashReflect(TransformOrder order)
		{
			TransformMatrix temp = new TransformMatrix(0, -1, -1, 0);
			if (order == TransformOrder.Prepend)
			{
				LeftMultiply(temp);
			}
			else
			{
				RightMultiply(temp);
			}
		}

		public Coordinate Transform(Coordinate value)
		{
			return new Coordinate(
				value.X * M11 + value.Y * M21 + Dx,
				value.X * M12 + value.Y * M22 + Dy);
		}

		public Coordinate InverseTransform(Coordinate value)
		{
			// Undoes Transform by removing the translation and solving the 2x2 linear part by
			// Cramer's rule. Example: scale 2 with Dx = 10 gives det = 4, and (14, 10) maps back
			// to (2, 5). A det of 0 gives infinities or NaN from the float division, not an
			// exception.
			float det = M11 * M22 - M12 * M21;

			return new Coordinate(
				((value.X - Dx) * M22 - (value.Y - Dy) * M21) / det,
				((value.Y - Dy) * M11 - (value.X - Dx) * M12) / det);
		}

		public void RotateAt(Coordinate point, float angle)
		{
			this.RotateAt(point, angle, TransformOrder.Append);
		}

		public void ReflectAt(Coordinate startPoint, Coordinate endPoint)
		{
			this.ReflectAt(startPoint, endPoint, TransformOrder.Append);
		}

		public void ScaleAt(Coordinate point, float scaleX, float scaleY)
		{
			this.ScaleAt(point, scaleX, scaleY, TransformOrder.Append);
		}

		public void RotateAt(Coordinate point, float angle, TransformOrder order)
		{
			// Prepended steps act in the reverse of the order they are added, so the Prepend
			// branch lists them backwards; either way points are shifted by -point, rotated, then
			// shifted back, which leaves point fixed.
			if (order == TransformOrder.Prepend)
			{
				Translate(point.X, point.Y, order);
				Rotate(angle, order);
				Translate(-point.X, -point.Y, order);
			}
			else
			{
				Translate(-point.X, -point.Y, order);
				Rotate(angle, order);
				Translate(point.X, point.Y, order);
			}
		}

		public void ReflectAt(Coordinate startPoint, Coordinate endPoint, TransformOrder order)
		{
			// The line's angle in degrees. Atan covers -90 to 90, which is enough because a line's
			// direction repeats every 180 degrees; a vertical line, whose slope would divide by
			// zero, is set to 90.
			float baseAngle = endPoint.X == startPoint.X ? 90f :
				(float)(Math.Atan((endPoint.Y - startPoint.Y) / (endPoint.X - startPoint.X)) * 180 / Math.PI);


			if (order == TransformOrder.Prepend)
			{
				this.Translate(startPoint.X, startPoint.Y, order);
				this.Rotate(baseAngle, order);
				this.XAxisReflect(order);
				this.Rotate(-baseAngle, order);
				this.Translate(-startPoint.X, -startPoint.Y, order);
			}
			else
			{
				// Moves startPoint to the origin, turns the line onto the x axis, negates y, then
				// undoes the rotation and the shift, so points on the line stay where they are.
				this.Translate(-startPoint.X, -startPoint.Y, order);
				this.Rotate(-baseAngle, order);
				this.XAxisReflect(order);
				this.Rotate(baseAngle, order);
				this.Translate(startPoint.X, startPoint.Y, order);
			}
		}

		public void ScaleAt(Coordinate point, float scaleX, float scaleY, TransformOrder order)
		{
			if (order == TransformOrder.Prepend)
			{
				this.Translate(point.X, point.Y, order);
				this.Scale(scaleX, scaleY, order);
				this.Translate(-point.X, -point.Y, order);
			}
			else
			{
				this.Translate(-point.X, -point.Y, order);
				this.Scale(scaleX, scaleY, order);
				this.Translate(point.X, point.Y, order);
			}
		}

		public static explicit operator System.Drawing.Drawing2D.Matrix(
			TransformMatrix value)
		{
			return new System.Drawing.Drawing2D.Matrix(
				(float)value.M11, (float)value.M12, (float)value.M21, (float)value.M22,
				(float)value.Dx, (float)value.Dy);
		}

		public static explicit operator TransformMatrix(System.Drawing.Drawing2D.Matrix value)
		{
			float[] elem = value.Elements;
			return new TransformMatrix(elem[0], elem[1], elem[2], elem[3], elem[4], elem[5]);
		}

		public static TransformMatrix Unit
		{
			// Returns a new identity matrix on each call, so changing the result never alters
			// another caller's copy.
			get { return new TransformMatrix(); }
		}
		#endregion
	}
}
