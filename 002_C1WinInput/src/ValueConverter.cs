/// <summary>
/// Converts a value for a <see cref="ConvertingPropertyDescriptor"/>, one way or back.
/// </summary>
internal delegate object ValueConverter(object value);
