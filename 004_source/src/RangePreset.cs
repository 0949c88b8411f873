/// <summary>
/// Named axis windows that ChartRangePresets.ApplyPreset maps to X ranges.
/// </summary>
enum RangePreset
{
    OneDay = 0,
    FiveDays = 1,
    OneMonth = 2,
    SixMonths = 3,
    YearToDate = 4,
    OneYear = 5,
    All = 6,
}
