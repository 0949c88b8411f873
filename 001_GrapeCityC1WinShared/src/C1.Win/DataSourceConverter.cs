/*
 * Offers a designer's DataSource drop-down every component in the container that is a list or a
 * list source, followed by a null entry.
 */
using System.Collections;
using System.ComponentModel;

namespace C1.Win
{
    /// <summary>
    /// Type converter for DataSource properties: offers the data sources (lists and list sources) of the container.
    /// </summary>
    public class DataSourceConverter : ReferenceConverter
    {
        public DataSourceConverter()
            : base(typeof(IListSource))
        {
        }

        protected override bool IsValueAllowed(ITypeDescriptorContext context, object value)
        {
            // Plain IList components are accepted too, not only the IListSource type given to the
            // base constructor.
            return value is IListSource || value is IList;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var values = new ArrayList();
            // With no context or no container, the list holds only the null entry.
            var container = context == null ? null : context.Container;
            if (container != null)
            {
                foreach (IComponent c in container.Components)
                {
                    if (IsValueAllowed(context, c))
                        values.Add(c);
                }
            }
            // The null entry is always last and lets the user clear the property.
            values.Add(null);
            return new StandardValuesCollection(values);
        }
    }
}
