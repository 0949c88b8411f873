/*
 * Loads, on demand, the numeric arrays for a chart's X and Y bindings from one data source and
 * caches them with their value types. Setting a binding or the source clears every cache; _Init
 * then rebuilds the binding list from "Y,X" via DataUtils.SplitBindings and swaps its first two
 * entries. Each index is loaded on first request through a new PropertyValueReader sized by the
 * item count.
 */
using System;
using System.Collections;
using C1.Chart;

internal class ChartDataBinding
{
  private string _bindingX;
  private string _bindingY;
  private object _dataSource;
  private IEnumerable _items;
  private string[] _bindings;
  private double[][] _values;
  private Type[] _valueTypes;
  private int _itemCount = -1;

  public ChartDataBinding()
  {
  }

  public ChartDataBinding(string bindingX, string bindingY, object dataSource)
  {
    _bindingX = bindingX;
    _bindingY = bindingY;
    _dataSource = dataSource;
  }

  /// <summary>
  /// Returns false without a source or an X binding; a blank Y still adds an empty entry before the
  /// comma.
  /// </summary>
  private bool _Init()
  {
    if (_dataSource == null || string.IsNullOrWhiteSpace(_bindingX))
      return false;

    string s = (string.IsNullOrWhiteSpace(_bindingY) ? "" : _bindingY) + "," + (string.IsNullOrWhiteSpace(_bindingX) ? "" : _bindingX);
    _bindings = DataUtils.SplitBindings(s);
    s = _bindings[0];
    _bindings[0] = _bindings[1];
    _bindings[1] = s;
    _values = new double[_bindings.Length][];
    _valueTypes = new Type[_bindings.Length];
    return true;
  }

  /// <summary>
  /// Resets only on a real change, so assigning the same name keeps the cached values; the
  /// DataSource setter resets every time.
  /// </summary>
  private void _SetBinding(ref string field, string value)
  {
    if (field != value)
    {
      field = value;
      this._Reset();
    }
  }

  public string BindingX
  {
    get { return _bindingX; }
    set { this._SetBinding(ref _bindingX, value); }
  }

  public string BindingY
  {
    get { return _bindingY; }
    set { this._SetBinding(ref _bindingY, value); }
  }

  public object DataSource
  {
    get { return _dataSource; }
    set
    {
      _dataSource = value;
      this._Reset();
    }
  }

  /// <summary>
  /// Counts bindings, not data items.
  /// </summary>
  public int GetCount()
  {
    if (_bindings == null && !this._Init())
      return 0;
    if (_bindings == null)
      return 0;
    return _bindings.Length;
  }

  public double[] GetValues(int index)
  {
    if (!this._EnsureValues(index))
      return null;
    return _values[index];
  }

  public Type GetValueType(int index)
  {
    if (!this._EnsureValues(index))
      return null;
    return _valueTypes[index];
  }

  public int GetItemCount()
  {
    return this._CountItems();
  }

  /// <summary>
  /// With nameOnly the text up to the last dot is dropped, so "Orders.Amount" gives "Amount".
  /// </summary>
  public string GetBindingName(int index, bool nameOnly = false)
  {
    if (_bindings == null && !this._Init())
      return null;
    if (index < 0 || index >= _bindings.Length)
      return null;

    string name = _bindings[index];
    if (nameOnly)
    {
      int pos = name.LastIndexOf('.');
      if (pos >= 0)
        name = name.Substring(pos + 1);
    }
    return name;
  }

  public string[] GetBindingNames(bool nameOnly)
  {
    if (_bindings == null && !this._Init())
      return null;

    string[] names = _bindings.Clone() as string[];
    if (nameOnly)
    {
      for (int i = 0; i < names.Length; i++)
      {
        string name = names[i];
        int pos = name.LastIndexOf('.');
        if (pos >= 0)
          names[i] = name.Substring(pos + 1);
      }
    }
    return names;
  }

  public void Clear()
  {
    _bindingX = _bindingY = null;
    _dataSource = null;
    this._Reset();
  }

  /// <summary>
  /// Clears the caches, then loads every binding at once.
  /// </summary>
  public void LoadAll()
  {
    this._Reset();
    if (_values == null && !this._Init())
      return;
    for (int i = 0; i < _bindings.Length; i++)
      this._EnsureValues(i);
  }

  private void _Reset()
  {
    _values = null;
    _bindings = null;
    _valueTypes = null;
    _items = null;
    _itemCount = -1;
  }

  private bool _EnsureValues(int index)
  {
    if (_values == null && !this._Init())
      return false;
    if (index < 0 || index >= _bindings.Length)
      return false;
    if (_values[index] == null)
      this._LoadValues(index);
    return true;
  }

  /// <summary>
  /// Caches the count in _itemCount. For a non-ICollection it starts at -1, steps to 0 and adds one
  /// per item, so three items give 3; a source that is not enumerable leaves -1.
  /// </summary>
  private int _CountItems()
  {
    if (_dataSource is IEnumerable)
      _items = (IEnumerable)_dataSource;

    if (_items != null && _itemCount < 0)
    {
      if (_items is ICollection)
      {
        _itemCount = ((ICollection)_items).Count;
      }
      else
      {
        _itemCount++;
        foreach (object item in _items)
          _itemCount++;
      }
    }
    return _itemCount;
  }

  /// <summary>
  /// An empty binding leaves its slot null. The item count sets both the reader's array length and
  /// whether it compiles getters, and string-typed results are discarded so text is not plotted as
  /// numbers.
  /// </summary>
  private bool _LoadValues(int index)
  {
    string binding = _bindings[index];
    if (binding.Length > 0)
    {
      if (_dataSource is IEnumerable && this._CountItems() <= 0)
        return false;

      PropertyValueReader reader = new PropertyValueReader(_itemCount, binding);
      _values[index] = reader.GetValues(_dataSource, _itemCount);
      _valueTypes[index] = reader.GetValueType();
      if (_valueTypes[index] == typeof(string))
        _values[index] = null;
    }
    return _values[index] != null;
  }
}
