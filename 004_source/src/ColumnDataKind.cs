/// <summary>
/// Tells numeric value columns from date value columns; ValueColumn.ToString relies on it.
/// </summary>
enum ColumnDataKind
{
    Number = 0,
    Date = 1,
}
