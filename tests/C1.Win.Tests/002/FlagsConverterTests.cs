/*
 * Checks that a [Flags] enum property edited through FlagsConverter appears in the property grid
 * as one Boolean sub-property per enum value. The test builds a host and a minimal descriptor
 * context, asks the converter for the sub-properties, then reads and writes single flags through
 * them and watches the combined value on the host change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using C1.Win.Input;
using Xunit;

namespace C1.Win.Tests.Input
{
    public class FlagsConverterTests
    {
        // An object whose [Flags] property the property grid edits flag by flag.
        class Host : FlagsHost
        {
            /// <summary>
            /// Holds one validator per property name; it is created on the first request and the
            /// same object is returned afterwards.
            /// </summary>
            readonly Dictionary<string, IUpdateValidator> _handlers = new Dictionary<string, IUpdateValidator>();

            [TypeConverter(typeof(FlagsConverter))]
            public CharCategories Categories { get; set; }

            public IUpdateValidator GetValidationRuleChangeHandler(string propertyName)
            {
                if (!_handlers.TryGetValue(propertyName, out var handler))
                    _handlers[propertyName] = handler = FlagsConverter.NewUpdateValidator(this, propertyName);
                return handler;
            }
        }

        /// <summary>
        /// The test fills only Instance and PropertyDescriptor; every other member returns null,
        /// true or does nothing.
        /// </summary>
        class Context : ITypeDescriptorContext
        {
            public object Instance { get; set; }
            public PropertyDescriptor PropertyDescriptor { get; set; }
            public IContainer Container => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            public object GetService(Type serviceType) => null;
        }

        [Fact]
        public void EachFlagIsATrueFalseSubPropertyOfTheEnumProperty()
        {
            var host = new Host { Categories = CharCategories.Letter | CharCategories.Number };
            var pd = TypeDescriptor.GetProperties(host)["Categories"];
            var context = new Context { Instance = host, PropertyDescriptor = pd };
            Assert.IsType<FlagsConverter>(pd.Converter);
            Assert.True(pd.Converter.GetPropertiesSupported(context));

            var flags = pd.Converter.GetProperties(context, host.Categories, new Attribute[] { BrowsableAttribute.Yes });
            // None is counted too, so there is one sub-property for every enum value, not only for
            // the single-bit ones.
            Assert.Equal(Enum.GetValues(typeof(CharCategories)).Length, flags.Count);
            Assert.True((bool)flags["Letter"].GetValue(host));
            Assert.False((bool)flags["Symbol"].GetValue(host));
            Assert.False((bool)flags["None"].GetValue(host));

            flags["Symbol"].SetValue(host, true);
            flags["Letter"].SetValue(host, false);
            Assert.Equal(CharCategories.Number | CharCategories.Symbol, host.Categories);
            Assert.Equal("Number, Symbol", pd.Converter.ConvertToInvariantString(host.Categories));

            // Turning None on clears every other flag, so Number | Symbol becomes None.
            flags["None"].SetValue(host, true);
            Assert.Equal(CharCategories.None, host.Categories);
        }
    }
}
