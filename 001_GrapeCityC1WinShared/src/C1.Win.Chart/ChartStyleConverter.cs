/*
 * Shows a style's properties as an expandable node in the designer, leaving out any property that
 * the style's IStylePropertyFilter rejects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace C1.Win.Chart
{
    /// <summary>
    /// Converter for ChartStyle.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class ChartStyleConverter : ExpandableObjectConverter 
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection pdc = base.GetProperties(context, value, attributes);
            // Objects without the filter get the full base list. With it, a new collection keeps
            // only the accepted names.
            if (value is IStylePropertyFilter ignorer)
			{
                var list = new List<PropertyDescriptor>();
                foreach (PropertyDescriptor pd in pdc)
                {
                    if (ignorer.ShouldSerialize(pd.Name))
                    {
                        list.Add(pd);
                    }
                }
                return new PropertyDescriptorCollection(list.ToArray());
			}
			return pdc;
		}
	}
}
