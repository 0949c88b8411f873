/*
 * Builds a column schema and a row list from an arbitrary data source. SetDataSource accepts an
 * enumerable or a list source and passes it to Load. Load clears the earlier state, derives the
 * columns from the first non-null row, and then copies every non-null row into Items. AddColumn
 * sorts each field by its type into numeric or date ValueColumns or into string TextColumns, and
 * drops any other type. FindColumn looks up either kind by binding name, and GetDataSource reads
 * the source back from a FlexChart or FlexPie.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.Win.Chart;
using System.Collections;
using System.ComponentModel;
using System.Data;


class ChartDataSource
{
    private IEnumerable _origSource;

    public List<ValueColumn> ValueColumns
    {
        get { return _chartCols; }
    }

    public List<TextColumn> TextColumns
    {
        get { return _chartFields; }
    }

    public IList<object> Items
    {
        get { return _chartDataSource; }
    }

    public IEnumerable DataSource
    {
        get { return _origSource; }
    }

    /// <summary>
    /// Finds a column by name
    /// </summary>
    public ColumnInfo FindColumn(string binding)
    {
        // Text columns are searched before value columns, so a name that appears in both lists
        // resolves to the text column.
        foreach (TextColumn field in TextColumns)
        {
            if (field.Name == binding)
                return field;
        }
        foreach (ValueColumn column in ValueColumns)
        {
            // The cast reaches the binding name on the base class, because ValueColumn.Name hides
            // it with the column kind.
            if (((ColumnInfo)column).Name == binding)
                return column;
        }
        return null;
    }

    private void Clear()
    {
        _chartFields.Clear();
        _chartCols.Clear();
        _chartDataSource.Clear();
    }

    public void SetDataSource(object source)
    {
        // IEnumerable is tested first, so a source that implements both interfaces is loaded
        // directly. A source that is neither leaves the previous columns and rows untouched.
        if (source is IEnumerable)
            Load((IEnumerable)source);
        else if (source is IListSource)
            Load(((IListSource)source).GetList());
    }

    public void Load(IEnumerable enumerable)
    {
        Clear();

        _origSource = enumerable;
        // Only the first non-null row shapes the schema, and the break below stops after it, so
        // fields that appear only in later rows get no column.
        foreach (object row in enumerable)
        {
            if (row == null)
                continue;


            if (row is System.Dynamic.ExpandoObject)
            {
                var dict = (IDictionary<string, object>)row;
                foreach (string key in dict.Keys)
                {
                    // A null value maps to object, which matches no kind, so that key gets no
                    // column.
                    AddColumn(key, dict[key] == null ? typeof(object) : dict[key].GetType());
                }
            }
            else if (row is DataRowView)
            {
                DataRowView drv = (DataRowView)row;
                foreach (DataColumn dc in drv.Row.Table.Columns)
                {
                    AddColumn(dc.ColumnName, dc.DataType);
                }
            }
            else
            {
                var properties = row.GetType().GetProperties();
                foreach (System.Reflection.PropertyInfo p in properties)
                {
                    AddColumn(p.Name, p.PropertyType);
                }
            }
            break;
        }

        // A second pass over the source copies the rows, again skipping nulls, so Items never
        // holds null.
        foreach (object o in enumerable)
        {
            if (o != null)
                _chartDataSource.Add(o);
        }
    }

    /// <summary>
    /// Types outside the numeric set, DateTime and string, such as bool or char, add no column.
    /// </summary>
    private void AddColumn(string property, Type type)
    {
        if (IsNumericType(type))
        {
            ValueColumn column = new ValueColumn();
            ((ColumnInfo)column).Name = property;
            column.Name = ColumnDataKind.Number;
            ValueColumns.Add(column);
        }
        else if (IsDateType(type))
        {
            ValueColumn column = new ValueColumn();
            ((ColumnInfo)column).Name = property;
            column.Name = ColumnDataKind.Date;
            ValueColumns.Add(column);
        }
        else if (IsStringType(type))
        {
            TextColumns.Add(new TextColumn() { Name = property });
        }
    }

    private bool IsNumericType(Type type)
    {
        return _numericTypes.Contains(type);
    }

    private bool IsDateType(Type type)
    {
        return type == typeof(DateTime) || type == typeof(DateTime?);
    }

    private bool IsStringType(Type type)
    {
        return type == typeof(string);
    }

    /// <summary>
    /// Get DataSource
    /// </summary>
    public static object GetDataSource(FlexChartBase fw)
    {
        object ds = null;
        if (fw is FlexChart)
        {
            ds = ((FlexChart)fw).DataSource;
        }
        else if (fw is FlexPie)
        {
            ds = ((FlexPie)fw).DataSource;
        }
        return ds;
    }


    private IList<object> _chartDataSource = new List<object>();
    private List<TextColumn> _chartFields = new List<TextColumn>();
    private List<ValueColumn> _chartCols = new List<ValueColumn>();



    #region Data Type

    /// <summary>
    /// These types and their nullable forms count as numbers; byte is listed, but sbyte and the
    /// other unsigned types are not.
    /// </summary>
    private static Type[] _numericTypes =
        {
            typeof(double),typeof(double?),
            typeof(float),typeof(float?),
            typeof(int),typeof(int?),
            typeof(long),typeof(long?),
            typeof(short),typeof(short?),
            typeof(byte),typeof(byte?),
            typeof(decimal),typeof(decimal?),
        };

    #endregion
}

class ColumnInfo
{
    private string _binding;
    public string Name
    {
        get { return _binding; }
        set { _binding = value; }
    }
}

class ValueColumn : ColumnInfo
{
    private ColumnDataKind _type;
    /// <summary>
    /// Hides the inherited Name, so reading it through a ValueColumn gives the kind, while the
    /// binding name needs a ColumnInfo cast.
    /// </summary>
    public new ColumnDataKind Name
    {
        get { return _type; }
        set { _type = value; }
    }
    public override string ToString()
    {
        return _type == ColumnDataKind.Number ? "Number" : "Date";
    }
}

class TextColumn : ColumnInfo
{
    public override string ToString()
    {
        return "String";
    }
}
