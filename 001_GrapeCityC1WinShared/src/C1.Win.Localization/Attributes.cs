using System;
using System.ComponentModel;

namespace C1.Win.Localization
{
    /// <summary>
    /// Base of the products' localizable descriptions: the description is looked up under its key
    /// in the product's strings class, the given text being the default.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class C1DescriptionAttribute : DescriptionAttribute
    {
        readonly Type _stringsType;
        readonly string _key;
        bool _localized;

        public C1DescriptionAttribute(Type stringsType, string key, string description)
            : base(description)
        {
            _stringsType = stringsType;
            _key = key;
        }

        public override string Description
        {
            get
            {
                if (!_localized)
                {
                    DescriptionValue = StringsManager.GetCustomString(_stringsType, _key, DescriptionValue);
                    _localized = true;
                }
                return DescriptionValue;
            }
        }
    }

    /// <summary>
    /// Base of the products' localizable categories: the category name is looked up under its key
    /// (the name itself where no key is given) in the product's strings class.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class C1CategoryAttribute : CategoryAttribute
    {
        readonly Type _stringsType;
        readonly string _key;

        public C1CategoryAttribute(Type stringsType, string categoryName)
            : this(stringsType, categoryName, categoryName)
        {
        }

        public C1CategoryAttribute(Type stringsType, string key, string categoryName)
            : base(categoryName)
        {
            _stringsType = stringsType;
            _key = key;
        }

        protected override string GetLocalizedString(string value)
        {
            return StringsManager.GetCustomString(_stringsType, _key, base.GetLocalizedString(value) ?? value);
        }
    }

    /// <summary>
    /// Marks a localizable string for the end-user localizer: its strings class, key and a description.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class EndUserLocalizeOptionsAttribute : Attribute
    {
        public Type StringsType { get; set; }
        public string Key { get; set; }
        public string Description { get; set; }
    }
}
