using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace C1.Chart
{
    /// <summary>
    /// Fits a trend line to x/y data by least squares and samples it for drawing.
    /// </summary>
    internal class TrendLineCalculator : INotifyPropertyChanged
    {
        FitType _fitType = FitType.Linear;
        int _order = 2;
        int _sampleCount = 150;
        double _minX = double.NaN, _maxX = double.NaN;
        double[] _x, _y;

        public event PropertyChangedEventHandler PropertyChanged;

        public FitType FitType
        {
            get { return _fitType; }
            set { Set(ref _fitType, value, "FitType"); }
        }

        /// <summary>
        /// Gets or sets the degree of the polynomial, or the number of terms of the Fourier series after the constant.
        /// </summary>
        public int Order
        {
            get { return _order; }
            set { Set(ref _order, Math.Max(1, value), "Order"); }
        }

        public int SampleCount
        {
            get { return _sampleCount; }
            set { Set(ref _sampleCount, Math.Max(2, value), "SampleCount"); }
        }

        /// <summary>
        /// Gets or sets where the line starts (NaN: at the smallest x value).
        /// </summary>
        public double MinX
        {
            get { return _minX; }
            set { Set(ref _minX, value, "MinX"); }
        }

        /// <summary>
        /// Gets or sets where the line ends (NaN: at the largest x value).
        /// </summary>
        public double MaxX
        {
            get { return _maxX; }
            set { Set(ref _maxX, value, "MaxX"); }
        }

        /// <summary>
        /// Gets the coefficients of the fitted function (see <see cref="FitFunctions"/>), null before a calculation.
        /// </summary>
        public double[] Coeffs { get; private set; }

        public double[] XVals { get; private set; }

        public double[] YVals { get; private set; }

        /// <summary>
        /// Fits the line to the points (x null: 0..n-1) unless it was fitted to them already.
        /// </summary>
        public void Calculate(double[] x, double[] y)
        {
            if (Coeffs != null && x == _x && y == _y)
                return;
            _x = x;
            _y = y;
            var xs = new List<double>();
            var ys = new List<double>();
            for (int i = 0; y != null && i < y.Length; i++)
            {
                double xi = x != null && i < x.Length ? x[i] : i;
                if (DataUtils.IsValid(xi, y[i]))
                {
                    xs.Add(xi);
                    ys.Add(y[i]);
                }
            }
            Coeffs = FitFunctions.Fit(_fitType, _order, xs, ys);
            Sample(xs, ys);
        }

        /// <summary>
        /// Forgets the last fit, so that the next calculation fits again.
        /// </summary>
        public void ClearCache()
        {
            Coeffs = null;
        }

        void Sample(List<double> xs, List<double> ys)
        {
            if (Coeffs == null || xs.Count == 0)
            {
                XVals = YVals = new double[0];
                return;
            }
            double min = DataUtils.IsValid(_minX) ? _minX : xs.Min();
            double max = DataUtils.IsValid(_maxX) ? _maxX : xs.Max();
            switch (_fitType)
            {
                case FitType.MinX:
                case FitType.MaxX:
                case FitType.AverageX:
                    // a vertical line across the y range
                    XVals = new[] { Coeffs[0], Coeffs[0] };
                    YVals = new[] { ys.Min(), ys.Max() };
                    return;
            }
            XVals = new double[_sampleCount];
            YVals = new double[_sampleCount];
            for (int i = 0; i < _sampleCount; i++)
            {
                XVals[i] = min + (max - min) * i / (_sampleCount - 1);
                YVals[i] = FitFunctions.GetFunctionValue(_fitType, Coeffs, XVals[i]);
            }
        }

        void Set<T>(ref T field, T value, string name)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                Coeffs = null;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// The functions of the trend line fit types and their least-squares fits.
    /// Coefficients: Linear and Polynom c0 + c1 x + c2 x^2..., Exponent a e^(b x) as [a, b],
    /// Logarithmic a + b ln x, Power a x^b, Fourier c0 + c1 cos x + c2 sin x + c3 cos 2x + ...,
    /// Min/Max/Average X or Y a single value.
    /// </summary>
    internal static class FitFunctions
    {
        public static double GetFunctionValue(FitType fitType, double[] coeffs, double x)
        {
            if (coeffs == null || coeffs.Length == 0)
                return double.NaN;
            switch (fitType)
            {
                case FitType.Exponent:
                    return coeffs[0] * Math.Exp(coeffs[1] * x);
                case FitType.Logarithmic:
                    return x > 0 ? coeffs[0] + coeffs[1] * Math.Log(x) : double.NaN;
                case FitType.Power:
                    return x > 0 ? coeffs[0] * Math.Pow(x, coeffs[1]) : double.NaN;
                case FitType.Fourier:
                    return Enumerable.Range(0, coeffs.Length).Sum(k => coeffs[k] * FourierTerm(k, x));
                case FitType.MinX:
                case FitType.MaxX:
                case FitType.AverageX:
                    return double.NaN;
                case FitType.MinY:
                case FitType.MaxY:
                case FitType.AverageY:
                    return coeffs[0];
                default:
                    double y = 0;
                    for (int k = coeffs.Length - 1; k >= 0; k--)
                        y = y * x + coeffs[k];
                    return y;
            }
        }

        /// <summary>
        /// Fits the function to the points; null when there are too few points.
        /// </summary>
        public static double[] Fit(FitType fitType, int order, List<double> xs, List<double> ys)
        {
            if (xs.Count == 0)
                return null;
            switch (fitType)
            {
                case FitType.MinX: return new[] { xs.Min() };
                case FitType.MaxX: return new[] { xs.Max() };
                case FitType.AverageX: return new[] { xs.Average() };
                case FitType.MinY: return new[] { ys.Min() };
                case FitType.MaxY: return new[] { ys.Max() };
                case FitType.AverageY: return new[] { ys.Average() };
                case FitType.Polynom:
                    return LeastSquares(xs, ys, order + 1, (k, x) => Math.Pow(x, k));
                case FitType.Fourier:
                    return LeastSquares(xs, ys, order + 1, FourierTerm);
                case FitType.Exponent:
                    {
                        var c = LinearOf(xs, ys, x => x, y => y > 0 ? Math.Log(y) : double.NaN);
                        return c == null ? null : new[] { Math.Exp(c[0]), c[1] };
                    }
                case FitType.Logarithmic:
                    return LinearOf(xs, ys, x => x > 0 ? Math.Log(x) : double.NaN, y => y);
                case FitType.Power:
                    {
                        var c = LinearOf(xs, ys, x => x > 0 ? Math.Log(x) : double.NaN, y => y > 0 ? Math.Log(y) : double.NaN);
                        return c == null ? null : new[] { Math.Exp(c[0]), c[1] };
                    }
                default:
                    return LeastSquares(xs, ys, 2, (k, x) => Math.Pow(x, k));
            }
        }

        static double FourierTerm(int k, double x)
        {
            if (k == 0)
                return 1;
            int n = (k + 1) / 2;
            return k % 2 == 1 ? Math.Cos(n * x) : Math.Sin(n * x);
        }

        // straight line fitted to the transformed points
        static double[] LinearOf(List<double> xs, List<double> ys, Func<double, double> fx, Func<double, double> fy)
        {
            var tx = new List<double>();
            var ty = new List<double>();
            for (int i = 0; i < xs.Count; i++)
            {
                double x = fx(xs[i]), y = fy(ys[i]);
                if (DataUtils.IsValid(x, y))
                {
                    tx.Add(x);
                    ty.Add(y);
                }
            }
            return LeastSquares(tx, ty, 2, (k, x) => Math.Pow(x, k));
        }

        /// <summary>
        /// Solves the normal equations for y = sum c[k] * f(k, x), k = 0..m-1.
        /// </summary>
        static double[] LeastSquares(List<double> xs, List<double> ys, int m, Func<int, double, double> f)
        {
            int n = xs.Count;
            if (n < m)
                return null;
            var a = new double[m, m + 1];
            for (int i = 0; i < n; i++)
            {
                var row = new double[m];
                for (int k = 0; k < m; k++)
                    row[k] = f(k, xs[i]);
                for (int r = 0; r < m; r++)
                {
                    for (int c = 0; c < m; c++)
                        a[r, c] += row[r] * row[c];
                    a[r, m] += row[r] * ys[i];
                }
            }
            // Gaussian elimination with partial pivoting
            for (int col = 0; col < m; col++)
            {
                int p = col;
                for (int r = col + 1; r < m; r++)
                    if (Math.Abs(a[r, col]) > Math.Abs(a[p, col]))
                        p = r;
                if (Math.Abs(a[p, col]) < 1e-12)
                    return null;
                for (int c = 0; c <= m; c++)
                {
                    double t = a[col, c];
                    a[col, c] = a[p, c];
                    a[p, c] = t;
                }
                for (int r = 0; r < m; r++)
                {
                    if (r == col)
                        continue;
                    double factor = a[r, col] / a[col, col];
                    for (int c = col; c <= m; c++)
                        a[r, c] -= factor * a[col, c];
                }
            }
            var result = new double[m];
            for (int k = 0; k < m; k++)
                result[k] = a[k, m] / a[k, k];
            return result;
        }
    }

    /// <summary>
    /// How well a trend line fits its data.
    /// </summary>
    public class RegressionStatistics
    {
        /// <summary>
        /// Compares the data with the values of the fitted function.
        /// </summary>
        /// <param name="y">The data.</param>
        /// <param name="approximated">The values of the function at the same points.</param>
        /// <param name="degreesOfFreedom">The count of points less the count of coefficients.</param>
        public RegressionStatistics(double[] y, double[] approximated, int degreesOfFreedom)
        {
            double mean = y.Where(v => DataUtils.IsValid(v)).DefaultIfEmpty(double.NaN).Average();
            double sse = 0, sst = 0;
            for (int i = 0; i < y.Length && i < approximated.Length; i++)
            {
                if (!DataUtils.IsValid(y[i], approximated[i]))
                    continue;
                sse += (y[i] - approximated[i]) * (y[i] - approximated[i]);
                sst += (y[i] - mean) * (y[i] - mean);
            }
            Sse = sse;
            Rsquared = sst > 0 ? 1 - sse / sst : double.NaN;
            StandardError = degreesOfFreedom > 0 ? Math.Sqrt(sse / degreesOfFreedom) : double.NaN;
        }

        /// <summary>
        /// Gets the sum of the squared residuals.
        /// </summary>
        public double Sse { get; private set; }

        /// <summary>
        /// Gets the coefficient of determination (1 for a perfect fit).
        /// </summary>
        public double Rsquared { get; private set; }

        /// <summary>
        /// Gets the standard error of the estimate.
        /// </summary>
        public double StandardError { get; private set; }
    }
}
