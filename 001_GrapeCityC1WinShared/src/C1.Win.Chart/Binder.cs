/*
 * Converts the values of one named member across a chart data source into an array of doubles.
 * GetValues picks a path by the kind of source: DataTable, DataSet, DataView and DataViewManager
 * are read column by column, while other enumerables are read item by item through reflection,
 * compiled getters or dynamic binding. Property accessors are cached in static fields keyed by
 * PropertyInfo, so every reader shares them, while dynamic getters are cached per reader by
 * runtime type. Each read records the type of the last value in _lastPropType, which GetValueType
 * reports once GetValues has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart.Localization;
namespace C1.Win.Chart
{
  /// <summary>
  /// Event data that carries a single chart series; only code in this assembly can construct it.
  /// </summary>
  public class SeriesEventArgs : EventArgs
  {
    private Series _series;
    internal SeriesEventArgs(Series series)
    {
      _series = series;
    }

    [C1Description("SeriesEventArgs.Series", "Gets the chart series.")]
    public Series Series
    {
      get { return _series; }
    }
  }
}


/// <summary>
/// Reads the member named at construction from data items; PieDataBinder creates one per binding
/// and per load.
/// </summary>
internal class PropertyValueReader
{
  /// <summary>
  /// The most recently resolved property and its accessor form a one-entry fast path in front of
  /// the dictionary; being static, readers for different bindings replace each other's entry here.
  /// </summary>
  private static PropertyInfo _lastPropInfo;
  private static PropertyAccessor _lastGetMemberLambda;
  private static Type _lastPropType;
  /// <summary>
  /// Created lazily; holds accessors that have been pushed out of the fast path.
  /// </summary>
  private static Dictionary<PropertyInfo, PropertyAccessor> _cachedMembers;

  /// <summary>
  /// Per-instance cache of compiled dynamic getters, keyed by the runtime type of the dynamic
  /// object.
  /// </summary>
  private Dictionary<Type, Delegate> _cachedTypeMembers = new Dictionary<Type, Delegate>();
  private string _bindName;
  private bool _optimized;
  public PropertyValueReader(int size, string bindName)
  {
    _bindName = bindName;
    // Compiled getters are built only for sources of 2000 items or more, so 1999 items are read by
    // reflection and 2000 through compiled lambdas.
    _optimized = size >= 2000;
  }

  /// <summary>
  /// Returns the accessor for _bindName on the given type, or null when the type has no such public
  /// property.
  /// </summary>
  private PropertyAccessor FindMember(Type type)
  {
    // Get sample
    System.Reflection.PropertyInfo prop = type.GetProperty(_bindName);
    if (prop == null) return null;

    // Same property as the previous call, so no dictionary lookup or compilation is needed.
    if (prop == _lastPropInfo)
      return _lastGetMemberLambda;

    // analyze
    PropertyAccessor getMemberLambda = null;
    if (_cachedMembers != null && _cachedMembers.ContainsKey(prop))
    {
      // Before promoting the cached accessor, the current fast-path entry is moved into the
      // dictionary so it can still be found later.
      if (!_cachedMembers.ContainsKey(_lastPropInfo))
        _cachedMembers.Add(_lastPropInfo, _lastGetMemberLambda);
      _lastGetMemberLambda = _cachedMembers[prop];
      _lastPropInfo = prop;
      _lastPropType = prop.PropertyType;
      return _lastGetMemberLambda;
    }
    getMemberLambda = new PropertyAccessor(prop);
    var getMemberType = getMemberLambda.Property.PropertyType;
    if (_optimized)
    {
      // Nullable value types get no compiled getter; with both getters null, _GetValues reads them
      // through PropertyInfo.GetValue.
      if (getMemberType != typeof(string) &&
          getMemberType.IsGenericType && getMemberType.GetGenericTypeDefinition() == typeof(Nullable<>))
      {
        getMemberLambda.ObjectGetter = null;
        getMemberLambda.NumericGetter = null;
      }
      else
      {
        // generate lambda
        MethodInfo getMethod = getMemberLambda.Property.GetGetMethod();

        // Builds the body o => ((DeclaringType)o).Property, which is then wrapped in a conversion
        // to object or to double.
        ParameterExpression exp = Expression.Parameter(typeof(object), "o");
        MethodCallExpression get = Expression.Call(Expression.Convert(exp, getMethod.DeclaringType), getMethod);
        // DateTime and string are returned boxed because the caller converts them itself, DateTime
        // by ToOADate.
        if (getMemberType == typeof(DateTime) || getMemberType == typeof(string))
        {
          Expression<Func<object, object>> lambda = Expression.Lambda<Func<object, object>>(Expression.Convert(get, typeof(object)), exp);
          getMemberLambda.ObjectGetter = lambda.Compile();
          getMemberLambda.NumericGetter = null;
        }
        else
        {
          getMemberLambda.ObjectGetter = null;
          // Expression.Convert throws InvalidOperationException when the property type has no
          // conversion to double; such properties keep both getters null.
          try
          {
            Expression<Func<object, double>> lambda = Expression.Lambda<Func<object, double>>(Expression.Convert(get, typeof(double)), exp);
            getMemberLambda.NumericGetter = lambda.Compile();
          }
          catch (InvalidOperationException)
          {
            getMemberLambda.NumericGetter = null;
          }
        }
      }
    }

    // cache
    if (_lastGetMemberLambda != null)
    {
      if (_cachedMembers == null)
      {
        _cachedMembers = new Dictionary<PropertyInfo, PropertyAccessor>();
        _cachedMembers.Add(_lastPropInfo, _lastGetMemberLambda);
      }
      else if (!_cachedMembers.ContainsKey(_lastPropInfo))
        _cachedMembers.Add(_lastPropInfo, _lastGetMemberLambda);
    }
    _lastGetMemberLambda = getMemberLambda;
    _lastPropType = getMemberType;
    _lastPropInfo = prop;

    return getMemberLambda;
  }

  /// <summary>
  /// Type of the most recently read value or column, or null when that value was null; meaningful
  /// only after a read.
  /// </summary>
  public Type GetValueType()
  {
    return _lastPropType;
  }


  /// <summary>
  /// For ExpandoObject the member is read by key from its dictionary view; a missing key leaves
  /// _lastPropType unchanged.
  /// </summary>
  double _GetDynamicValue(object obj, IDynamicMetaObjectProvider mixin)
  {
    object val;
    if (obj is ExpandoObject)
    {
      IDictionary<string, object> d = (IDictionary<string, object>)obj;
      val = double.NaN;
      if (d.TryGetValue(_bindName, out val))
      {
        _lastPropType = val == null ? null : val.GetType();
      }
      return DataUtils.ToDouble(val);
    }

    Type type = obj.GetType();
    Delegate getMemberExprDelegate;
    // Other dynamic providers get a C# runtime binder GetMember call compiled once per type and
    // run on each object with DynamicInvoke.
    if (!_cachedTypeMembers.TryGetValue(type, out getMemberExprDelegate))
    {
      // dynamic binding
      ParameterExpression parameter = Expression.Parameter(typeof(object));
      DynamicMetaObject expression = mixin.GetMetaObject(parameter);
      CallSiteBinder memberBinder = Microsoft.CSharp.RuntimeBinder.Binder.GetMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, _bindName, obj.GetType(),
        new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[]{Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null)});

      getMemberExprDelegate = Expression.Lambda(expression.BindGetMember((GetMemberBinder)memberBinder).Expression, new[] { parameter }).Compile();
      _cachedTypeMembers[type] = getMemberExprDelegate;
    }
    object d2 = getMemberExprDelegate.DynamicInvoke(new[] { obj });
    _lastPropType = d2 == null ? null : d2.GetType();
    return DataUtils.ToDouble(d2);
  }

  /// <summary>
  /// Reads one object: dynamic objects go through _GetDynamicValue; otherwise the numeric getter is
  /// tried first, then the object getter, and below the size threshold reflection is used.
  /// </summary>
  public double GetValue(object o)
  {
    IDynamicMetaObjectProvider mixin = o as IDynamicMetaObjectProvider;
    if (mixin != null)
      return this._GetDynamicValue(o, mixin);

    Type objType = o.GetType();
    object val = null;
    PropertyAccessor getMemberExpr = this.FindMember(objType);
    if (_optimized)
    {
      if (getMemberExpr != null)
      {
        if (getMemberExpr.NumericGetter != null)
          return (double)getMemberExpr.NumericGetter(o);
        if (getMemberExpr.ObjectGetter != null)
          val = getMemberExpr.ObjectGetter(o);
      }
    }
    else
      val = getMemberExpr.Property.GetValue(o, null);

    return DataUtils.ToDouble(val);
  }

  /// <summary>
  /// Returns null when no branch matches or no value is usable. DataTable and DataSet are both
  /// IListSource; any other IListSource is used here only if its list is a DataView or
  /// DataViewManager, and otherwise it falls through to enumeration, where a BindingSource is read
  /// through its List.
  /// </summary>
  public double[] GetValues(object dataSource, int dataSize)
  {
    double[] vals = null;
    IEnumerable enumerable = null;

    if (dataSource is IListSource)
    {
      if (dataSource is DataTable)
      {
        vals = this._GetValues(dataSource as DataTable, _bindName);
      }
      else if (dataSource is DataSet)
      {
        vals = this._GetValues(dataSource as DataSet);
      }
      else
      {
        IList listResolved = ((IListSource)dataSource).GetList();
        if (listResolved is DataViewManager)
        {
          vals = this._GetValues(listResolved as DataViewManager);
        }
        else if (listResolved is DataView)
        {
          vals = this._GetValues(listResolved as DataView);
        }
      }
    }

    if (vals == null && dataSource is IEnumerable)
    {
      if (dataSource is BindingSource)
      {
        enumerable = (dataSource as BindingSource).List;
      }
      else
      {
        enumerable = (IEnumerable)dataSource;
      }
    }
    if (enumerable != null)
    {
      if (enumerable is DataViewManager)
        vals = this._GetValues(enumerable as DataViewManager);
      else if (enumerable is DataView)
        vals = this._GetValues(enumerable as DataView);
      else
        vals = this._GetValues(enumerable, dataSize);
    }

    return vals;
  }
  /// <summary>
  /// Works in two passes: the first finds an item with a non-null value to choose the read
  /// strategy, the second fills one slot per item.
  /// </summary>
  private double[] _GetValues(IEnumerable enumerable, int dataSize)
  {
    double[] vals = (enumerable == null || dataSize <= 0) ? null : new double[dataSize];
    if (vals == null)
      return null;

    int max = -1;

    PropertyAccessor exp = null;
    object o = null;
    // The probe tries a typed property, then dynamic binding, then DataUtils.GetValue, and stops
    // at the first non-null value; exp keeps the accessor of the last item probed.
    foreach (object dataItem in enumerable)
    {
      // typed
      Type dataType = dataItem.GetType();
      exp = this.FindMember(dataType);
      if (exp != null)
      {
        o = exp.Property.GetValue(dataItem, null);
        if (o == null)
          continue;
        else
          break;
      }

      // ExpandoObject
      var mixin = dataItem as IDynamicMetaObjectProvider;
      if (mixin != null)
      {
        o = this._GetDynamicValue(dataItem, mixin);
        if (o == null)
          continue;
        else
          break;
      }

      // untyped
      o = DataUtils.GetValue(dataItem, _bindName);
      if (o != null)
        break;
    }
    if (o == null)
      return null;

    // Without an accessor every item is read dynamically or untyped, and _lastPropType follows
    // each value.
    if (exp == null)
    {
      foreach (object dataItem in enumerable)
      {
        double v = double.NaN;
        IDynamicMetaObjectProvider mixin = dataItem as IDynamicMetaObjectProvider;
        if (mixin != null)
        {
          v = this._GetDynamicValue(dataItem, mixin);
        }
        else
        {
          var ov = DataUtils.GetValue(dataItem, _bindName);
          _lastPropType = ov == null ? null : ov.GetType();
          v = DataUtils.ToDouble(ov);
        }
        vals[++max] = v;
      }
    }
    else if (exp.NumericGetter != null)
    {
      foreach (object dataItem in enumerable)
      {
        vals[++max] = exp.NumericGetter(dataItem);
      }
    }
    else if (exp.ObjectGetter != null)
    {
      // DateTime values become OLE Automation dates, days counted from 30 December 1899, so noon
      // on 1 January 1900 becomes 2.5.
      if (o is DateTime)
      {
        foreach (object dataItem in enumerable)
        {
          var d = exp.ObjectGetter(dataItem);
          if (d != null) // null can come from custom data provider
          {
            double v = ((DateTime)d).ToOADate();
            vals[++max] = v;
          }
          else
            vals[++max] = double.NaN;
        }
      }
      else if (o is string)
      {
        foreach (object dataItem in enumerable)
        {
          if (exp.ObjectGetter(dataItem) != null)
          {
            double d;
            double.TryParse((string)o, out d);
          }
          vals[++max] = double.NaN;
        }
      }
      else
      {
        return null;
      }
    }
    else
    {
      // Reflection path, used below the size threshold or for nullable properties; it stops
      // writing once vals is full.
      foreach (object dataItem in enumerable)
      {
        o = exp.Property.GetValue(dataItem, null);
        if (max < vals.Length - 1)
          vals[++max] = DataUtils.ToDouble(o);
      }
    }

    return this._CheckValues(vals);
  }
  /// <summary>
  /// An array in which no element passes DataUtils.IsValid, for example all NaN, is reported as
  /// null, meaning no data.
  /// </summary>
  private double[] _CheckValues(double[] array)
  {
    bool hasNonNaN = false;
    foreach (double d in array)
    {
      if (DataUtils.IsValid(d))
      {
        hasNonNaN = true;
        break;
      }
    }
    if (!hasNonNaN)
      return null; // that's fine, assume no data

    return array;
  }
  /// <summary>
  /// Reads one column from every row. Returns null when the table is null or empty, or when the
  /// column is absent; the column's declared type goes to _lastPropType, and cells that fail the
  /// cast, such as DBNull, become NaN.
  /// </summary>
  private double[] _GetValues(DataTable dt, string colname)
  {
    if (dt == null || dt.Rows.Count <= 0)
      return null;

    int ndt = dt.Rows.Count;
    double[] vals = null;

    int ncol = dt.Columns.IndexOf(colname);
    if (ncol >= 0)
    {
      Type type = _lastPropType = dt.Columns[ncol].DataType;
      vals = new double[ndt];
      int k = 0;
      if (type == typeof(double))
      {
        foreach (DataRow row in dt.Rows)
        {
          double v = double.NaN;
          try
          {
            v = (double)row.ItemArray[ncol];
          }
          catch
          {
            v = double.NaN;
          }
          vals[k++] = v;
        }
      }
      else if (type == typeof(DateTime))
      {
        foreach (DataRow row in dt.Rows)
        {
          double v = double.NaN;
          try
          {
            v = ((DateTime)row.ItemArray[ncol]).ToOADate();
          }
          catch
          {
            v = double.NaN;
          }
          vals[k++] = v;
        }
      }
      else if (type == typeof(string))
      {
        foreach (DataRow row in dt.Rows)
        {
          double v = double.NaN;
          try
          {
            // Text cells are parsed with double.TryParse under the current culture; anything
            // unparseable becomes NaN.
            if (row.ItemArray[ncol] is string)
              if (!double.TryParse((string)row.ItemArray[ncol], out v))
                v = double.NaN;
          }
          catch
          {
            v = double.NaN;
          }
          vals[k++] = v;
        }
      }
      else
      {
        foreach (DataRow row in dt.Rows)
        {
          vals[k++] = DataUtils.ToDouble(row.ItemArray[ncol]);
        }
      }
    }

    return vals;
  }
  private double[] _GetValues(DataSet dataset)
  {
    double[] vals = null;
    // The binding is split on dots into dataset.table.field, table.field or field; the last
    // segment is always the column name.
    string[] sa = _bindName.Split('.');
    DataTable dt = null;

    // String.Compare's third argument is ignoreCase, so passing true makes every name match here
    // ignore case.
    bool caseSensitive = true;
    switch (sa.Length)
    {
      case 3: // dataset.table.field
        if (String.Compare(sa[0], dataset.DataSetName, caseSensitive) == 0)
        {
          foreach (DataTable d in dataset.Tables)
          {
            if (String.Compare(d.TableName, sa[1], caseSensitive) == 0)
            {
              dt = d; break;
            }
          }
        }
        break;
      case 2: // table.field
        foreach (DataTable d in dataset.Tables)
        {
          if (String.Compare(d.TableName, sa[0], caseSensitive) == 0)
          {
            dt = d; break;
          }
        }
        break;
      // With one table the field name is not checked; with several, the first table that has a
      // column of that name is used.
      case 1: // field
        if (dataset.Tables.Count == 1)
        {
          dt = dataset.Tables[0]; // ignore field name
        }
        else foreach (DataTable d in dataset.Tables)
        {
          foreach (DataColumn col in d.Columns)
          {
            if (String.Compare(col.ColumnName, sa[0], caseSensitive) == 0)
            {
              dt = d; break;
            }
          }
          if (dt != null)
            break;
        }
        break;
      default: // parsing error
        break;
    }

    if (dt != null)
      vals = this._GetValues(dt, sa[sa.Length - 1]);

    return vals;
  }
  private double[] _GetValues(DataView view)
  {
    // Reads every row of the view's underlying table, so the view's row filter and sort order are
    // not applied.
    return this._GetValues(view.Table, _bindName);
  }
  private double[] _GetValues(DataViewManager dv)
  {
    // Resolved through the manager's DataSet using the same dotted-name rules.
    return this._GetValues(dv.DataSet);
  }

  /// <summary>
  /// A property plus at most one compiled getter, numeric or object; when both are null, callers
  /// fall back to their own path.
  /// </summary>
  private class PropertyAccessor
  {
    public PropertyInfo Property;
    public Func<object, double> NumericGetter;
    public Func<object, object> ObjectGetter;

    public PropertyAccessor(PropertyInfo property)
    {
      this.Property = property;
    }
  }
}
