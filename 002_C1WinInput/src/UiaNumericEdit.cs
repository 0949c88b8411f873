/*
 * Exposes a C1NumericEdit to UI Automation through the range-value and value patterns, and as a
 * fragment root whose children are its visible buttons. GetEmbeddedFragmentRoots walks the
 * editor's single grid view and builds fresh ButtonElementProvider objects for up/down and icon
 * buttons. Navigate, ElementProviderFromPoint and GetFocus all rebuild that list on each call
 * rather than caching it. Both SetValue overloads convert their input to the editor's DataType
 * before assigning Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.UIAutomation;
using C1.Win.Input.Base.Views;
using System.Windows;

internal class NumericEditProvider : UiaInputBoxValueProvider, IRangeValueProvider, IRawElementProviderFragmentRoot
{
	/// <summary>
	/// Typed reference to the owner, needed for Views, DataType, Value and Focused, which the base
	/// class only holds as a plain Control.
	/// </summary>
	private C1NumericEdit c1NumericEdit;

	#region IRangeValueProvider Members

	/// <summary>
	/// Step sizes reported to clients; both LargeChange and SmallChange are 1 whatever the
	/// DataType.
	/// </summary>
	public double LargeChange
	{
		get { return 1; }
	}

	/// <summary>
	/// The advertised range is the whole double range and reads no limits from the editor.
	/// </summary>
	public double Maximum
	{
		get { return Double.MaxValue; }
	}

	public double Minimum
	{
		get { return Double.MinValue; }
	}

	public double SmallChange
	{
		get { return 1; }
	}

	double IRangeValueProvider.Value
	{
		get { return Convert.ToDouble(c1NumericEdit.Value); }
	}

	/// <summary>
	/// String form for the value pattern; a null editor Value gives null rather than an empty
	/// string.
	/// </summary>
	public override string Value
	{
        get { return c1NumericEdit.Value == null ? null : c1NumericEdit.Value.ToString(); }
	}

	#endregion

	internal NumericEditProvider(C1NumericEdit numericEdit)
		: base(numericEdit)
	{
		this.c1NumericEdit = numericEdit;
	}

	/// <summary>
	/// Range-value requests are answered by this object; any other pattern is left to the base
	/// class.
	/// </summary>
	public override object GetPatternProvider(int patternId)
	{
		if (patternId == RangeValuePattern.Pattern.Id)
			return this;
		else
			return base.GetPatternProvider(patternId);
	}

	public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
	{
		// Only a layout with exactly one root view is walked, and that root is cast to GridPanel,
		// which throws if it is anything else; any other layout reports no children.
		if (c1NumericEdit.Views == null || c1NumericEdit.Views.Children.Count != 1)
			return null;

        var tr = (C1.Framework.GridPanel)c1NumericEdit.Views.Children[0];

        List<IRawElementProviderSimple> subElements = new List<IRawElementProviderSimple>();
        // The cell index i in a row doubles as the column index, so a cell is skipped when its
        // column or the cell itself is hidden, or when the cell is null.
        foreach (GridRow row in tr.Rows)
        {
            if (row.Children != null)
            {
                for (int i = 0; i < row.Children.Count; i++)
                {
                    var child = row.Children[i];
                    if (tr.Columns[i].Visible && child != null && child.Visible)
                    {
                        var buttons = child as InputEditorViewBase.UpDownButtonPanel;
                        if (buttons != null)
                        {
                            // An up/down panel must have two rows of one child each, and any other
                            // shape is skipped. Each button is placed by adding the row offset to
                            // the panel offset, e.g. a panel at X 80, Y 2 whose second row is at Y
                            // 10 gives 80, 12.
                            if (buttons.Rows.Count != 2 ||
                                buttons.Rows[0].Children.Count != 1 ||
                                buttons.Rows[1].Children.Count != 1)
                                continue;

                            subElements.Add(new ButtonElementProvider(
                                (InputEditorViewBase.IconButton)buttons.Rows[0].Children[0],
                                c1NumericEdit,
                                buttons.Bounds.X + buttons.Rows[0].Bounds.X,
                                buttons.Bounds.Y + buttons.Rows[0].Bounds.Y));

                            subElements.Add(new ButtonElementProvider(
                                (InputEditorViewBase.IconButton)buttons.Rows[1].Children[0],
                                c1NumericEdit,
                                buttons.Bounds.X + buttons.Rows[1].Bounds.X,
                                buttons.Bounds.Y + buttons.Rows[1].Bounds.Y));
                        }

                        // A bare icon button is added at offset 0, 0.
                        var textBox = child as InputEditorViewBase.IconButton;
                        if (textBox != null)
                        {
                            subElements.Add(new ButtonElementProvider(
                                textBox,
                                c1NumericEdit,
                                0,
                                0));
                        }
                    }
                }
            }
        }
        // New provider instances are made on every call, so each caller gets distinct objects.
        return subElements.ToArray();
	}

	/// <summary>
	/// Only FirstChild and LastChild are answered, from the first and last entries of the rebuilt
	/// list; parent and sibling directions return null. With an up/down panel, for example,
	/// FirstChild is the row 0 button and LastChild the row 1 button.
	/// </summary>
	public override IRawElementProviderFragment Navigate(NavigateDirection direction)
	{
        var fragmentRoots = GetEmbeddedFragmentRoots();
        if(fragmentRoots != null && fragmentRoots.Length > 0)
            switch (direction)
            {
            case NavigateDirection.FirstChild:
                return (IRawElementProviderFragment)fragmentRoots[0];
            case NavigateDirection.LastChild:
                return (IRawElementProviderFragment)fragmentRoots[fragmentRoots.Length - 1];
        }
        return null;
	}

	/// <summary>
	/// Parses the text with the Convert method that matches DataType, so text that is not a number
	/// in the current culture, or is out of range for that type, throws. For any other DataType the
	/// raw string is stored as Value.
	/// </summary>
	public override void SetValue(string value)
	{
		var targetType = c1NumericEdit.DataType;

		if (targetType == typeof(byte)) c1NumericEdit.Value = Convert.ToByte(value);
		else if (targetType == typeof(decimal)) c1NumericEdit.Value = Convert.ToDecimal(value);
		else if (targetType == typeof(double)) c1NumericEdit.Value = Convert.ToDouble(value);
		else if (targetType == typeof(Int16)) c1NumericEdit.Value = Convert.ToInt16(value);
		else if (targetType == typeof(Int32)) c1NumericEdit.Value = Convert.ToInt32(value);
		else if (targetType == typeof(Int64)) c1NumericEdit.Value = Convert.ToInt64(value);
		else if (targetType == typeof(UInt16)) c1NumericEdit.Value = Convert.ToUInt16(value);
		else if (targetType == typeof(UInt32)) c1NumericEdit.Value = Convert.ToUInt32(value);
		else if (targetType == typeof(UInt64)) c1NumericEdit.Value = Convert.ToUInt64(value);
		else if (targetType == typeof(Single)) c1NumericEdit.Value = Convert.ToSingle(value);

		else c1NumericEdit.Value = value;
	}
    /// <summary>
    /// Range-pattern setter that converts the double to DataType. For Int32, 2.5 becomes 2 and 3.5
    /// becomes 4 because Convert rounds half to even, and values outside the target range throw
    /// OverflowException. Types not listed store the double's string form.
    /// </summary>
    public void SetValue(double val)
    {
        var targetType = c1NumericEdit.DataType;

        if (targetType == typeof(byte)) c1NumericEdit.Value = Convert.ToByte(val);
        else if (targetType == typeof(decimal)) c1NumericEdit.Value = Convert.ToDecimal(val);
        else if (targetType == typeof(double)) c1NumericEdit.Value = val;
        else if (targetType == typeof(Int16)) c1NumericEdit.Value = Convert.ToInt16(val);
        else if (targetType == typeof(Int32)) c1NumericEdit.Value = Convert.ToInt32(val);
        else if (targetType == typeof(Int64)) c1NumericEdit.Value = Convert.ToInt64(val);
        else if (targetType == typeof(UInt16)) c1NumericEdit.Value = Convert.ToUInt16(val);
        else if (targetType == typeof(UInt32)) c1NumericEdit.Value = Convert.ToUInt32(val);
        else if (targetType == typeof(UInt64)) c1NumericEdit.Value = Convert.ToUInt64(val);
        else if (targetType == typeof(Single)) c1NumericEdit.Value = Convert.ToSingle(val);

        else c1NumericEdit.Value = val.ToString();
    }

	/// <summary>
	/// Returns the first child whose screen rectangle contains the point, or null. The ?? keeps the
	/// loop working when GetEmbeddedFragmentRoots returns null.
	/// </summary>
	public IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
	{
        foreach (IRawElementProviderFragment el in GetEmbeddedFragmentRoots() ?? new IRawElementProviderSimple[0])
            if (el.BoundingRectangle.Contains(x, y))
                return el;
        return null;
	}

	/// <summary>
	/// The editor itself is returned when it has focus; otherwise the first child whose element is
	/// focused, else null. The Cast holds because every child built above is a
	/// ButtonElementProvider.
	/// </summary>
	public IRawElementProviderFragment GetFocus()
	{
        if (c1NumericEdit.Focused)
            return this;
        else foreach (var el in (GetEmbeddedFragmentRoots() ?? new IRawElementProviderSimple[0]).Cast<ButtonElementProvider>())
            if (el.element.Focused)
                return el;
        return null;
	}
}
