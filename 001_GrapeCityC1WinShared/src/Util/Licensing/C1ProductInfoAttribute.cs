using System;
using System.Reflection;

namespace C1.Util.Licensing
{
    /// <summary>
    /// Specifies information about C1 licensed product.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    internal class C1ProductInfoAttribute : Attribute
    {
        private string _productCode;
        private string _productGUID;

        /// <summary>
        /// Both values are stored exactly as passed; neither the code nor the GUID string is
        /// checked for format.
        /// </summary>
        public C1ProductInfoAttribute(string productCode, string productGUID)
        {
            _productCode = productCode;
            _productGUID = productGUID;
        }

        /// <summary>
        /// Gets the ID of the C1 product.
        /// </summary>
        public string ProductCode
        {
            get { return _productCode; }
        }

        /// <summary>
        /// Get GUID-IDString of the C1 product.
        /// </summary>
        public string ProductGUID
        {
            get { return _productGUID; }
        }

        /// <summary>
        /// Gets all C1ProductInfo attributes of the executing assembly.
        /// </summary>
        public static C1ProductInfoAttribute[] GetProductInfoAttributes()
        {
            // GetCustomAttributes returns an array typed to the requested attribute, so the cast
            // succeeds and gives an empty array, not null, when no such attribute is applied. Only
            // attributes on the executing assembly are returned, never those on classes.
            return Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1ProductInfoAttribute), false) as C1ProductInfoAttribute[];
        }
    }
}
