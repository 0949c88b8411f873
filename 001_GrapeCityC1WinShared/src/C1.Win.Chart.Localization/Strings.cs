using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using C1.Win.Localization;

namespace C1.Win.Chart.Localization
{
    /// <summary>
    /// Set of String Resources
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// This manager is separate from the one in DesignStrings. Setting one does not affect the
        /// other.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// ------------------------------------------------------------------------------
        /// <summary> Gets the current global resource manager </summary>
        /// ------------------------------------------------------------------------------
        public static ResourceManager ResourceManager { get => _resourceManager; set => _resourceManager = value; }

        /// <summary>
        /// Unlike DesignStrings.UICulture, this reads CultureInfo.CurrentUICulture on every call. A
        /// culture change made later is seen at once.
        /// </summary>
        public static CultureInfo UICulture { get => CultureInfo.CurrentUICulture; }

        /// <summary>
        /// Chart cannot be null.
        /// </summary>
        public static string ChartNull
        {
            get
            {
                // GetCurrentMethod is called inside the getter so that the method passed is this
                // getter. The literal goes along as the default text.
                return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Chart cannot be null.");
            }
        }

        /// <summary>
        /// Messages used by math helpers. Because these getters are declared in this nested class,
        /// their methods belong to MathUtilsExceptions and not to Strings.
        /// </summary>
        public static class MathUtilsExceptions
        {
            /// <summary>
            /// Both lines overlap vertically, ambiguous intersection points.
            /// </summary>
            public static string AmbiguousVerticalIntersection
            {
                get
                {
                    // Used when two lines overlap vertically, which gives no single intersection
                    // point.
                    return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Both lines overlap vertically, ambiguous intersection points.");
                }
            }

            /// <summary>
            /// Both lines overlap horizontally, ambiguous intersection points.
            /// </summary>
            public static string AmbiguousHorizontalIntersection
            {
                get
                {
                    return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Both lines overlap horizontally, ambiguous intersection points.");
                }
            }

            /// <summary>
            /// Incompatible data: x values should be positive.
            /// </summary>
            public static string XNegative
            {
                get
                {
                    // The rule these messages state: x values must be positive.
                    return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Incompatible data: x values should be positive.");
                }
            }

            /// <summary>
            /// Incompatible data: y values must all have the same sign.
            /// </summary>
            public static string YMultipleSigns
            {
                get
                {
                    // The rule here is that every y value has the same sign. ExpoYMultipleSigns
                    // and LogYMultipleSigns below state the same rule for each kind of fit.
                    return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Incompatible data: y values must all have the same sign.");
                }
            }

            /// <summary>
            /// Incompatible data: for expo fit all Y values must have the same sign.
            /// </summary>
            public static string ExpoYMultipleSigns
            {
                get
                {
                    return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Incompatible data: for expo fit all Y values must have the same sign.");
                }
            }

            /// <summary>
            /// Incompatible data: for log fit all Y values must have the same sign.
            /// </summary>
            public static string LogYMultipleSigns
            {
                get
                {
                    return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Incompatible data: for log fit all Y values must have the same sign.");
                }
            }

            /// <summary>
            /// Incompatible data: Less than 2 data points.
            /// </summary>
            public static string TooFewPoints
            {
                get
                {
                    // The threshold is two points. One point or none is reported with this text.
                    return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Incompatible data: Less than 2 data points.");
                }
            }

            /// <summary>
            /// Incompatible data: Less than 1 coefficient in the fit.
            /// </summary>
            public static string TooFewCoefficients
            {
                get
                {
                    return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Incompatible data: Less than 1 coefficient in the fit.");
                }
            }

            /// <summary>
            /// Incompatible data: Number of data points less than number of terms.
            /// </summary>
            public static string FewerPointsThanTerms
            {
                get
                {
                    // The rule is points ≥ terms. For example, 3 points with 4 terms is reported
                    // with this text.
                    return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Incompatible data: Number of data points less than number of terms");
                }
            }

            /// <summary>
            /// Dimension of matrix is not correct.
            /// </summary>
            public static string MatrixDimension
            {
                get
                {
                    return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Dimension of matrix is not correct.");
                }
            }
        }
    }
}
