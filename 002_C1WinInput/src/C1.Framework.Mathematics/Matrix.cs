using System;

namespace C1.Framework.Mathematics
{
	/// <summary>
	/// Where a new transformation goes in a product of matrices.
	/// </summary>
	public enum TransformOrder
	{
		/// <summary>The new matrix is applied before the existing one (it multiplies from the left).</summary>
		Prepend,
		/// <summary>The new matrix is applied after the existing one (it multiplies from the right).</summary>
		Append,
	}

	/// <summary>
	/// A vector of numbers.
	/// </summary>
	public class Vector<T>
	{
		protected T[] _data;

		public Vector(T[] data)
		{
			_data = data;
		}
	}

	/// <summary>
	/// A matrix of numbers, multiplied in place; two matrices are equal when their elements are.
	/// </summary>
	public class Matrix<T>
	{
		protected T[,] _data;

		/// <summary>
		/// Replaces this matrix with <paramref name="matrix"/> × this.
		/// </summary>
		public void LeftMultiply(Matrix<T> matrix)
		{
			_data = Multiply(matrix._data, _data);
		}

		/// <summary>
		/// Replaces this matrix with this × <paramref name="matrix"/>.
		/// </summary>
		public void RightMultiply(Matrix<T> matrix)
		{
			_data = Multiply(_data, matrix._data);
		}

		private static T[,] Multiply(T[,] left, T[,] right)
		{
			int rows = left.GetLength(0), inner = left.GetLength(1), columns = right.GetLength(1);
			if (inner != right.GetLength(0))
				throw new ArgumentException();
			var result = new T[rows, columns];
			for (int i = 0; i < rows; i++)
				for (int j = 0; j < columns; j++)
				{
					double sum = 0;
					for (int k = 0; k < inner; k++)
						sum += Convert.ToDouble(left[i, k]) * Convert.ToDouble(right[k, j]);
					result[i, j] = (T)Convert.ChangeType(sum, typeof(T));
				}
			return result;
		}

		public override bool Equals(object obj)
		{
			var other = obj as Matrix<T>;
			if (other == null || other._data.GetLength(0) != _data.GetLength(0) || other._data.GetLength(1) != _data.GetLength(1))
				return false;
			for (int i = 0; i < _data.GetLength(0); i++)
				for (int j = 0; j < _data.GetLength(1); j++)
					if (!Equals(_data[i, j], other._data[i, j]))
						return false;
			return true;
		}

		public override int GetHashCode()
		{
			int hash = 17;
			foreach (T value in _data)
				hash = hash * 31 + value.GetHashCode();
			return hash;
		}

		public static bool operator ==(Matrix<T> left, Matrix<T> right)
		{
			return ReferenceEquals(left, right) || !ReferenceEquals(left, null) && left.Equals(right);
		}

		public static bool operator !=(Matrix<T> left, Matrix<T> right)
		{
			return !(left == right);
		}
	}
}
