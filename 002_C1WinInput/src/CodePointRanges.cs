/*
 * Declares a shared int-to-int code point map and two code point bound constants.
 */
using System.Collections.Generic;

/// <exclude/>
static partial class CodePointRanges
{
    /// <summary>
    /// Being static readonly, it can only be assigned by a static initializer or constructor.
    /// </summary>
    static readonly Dictionary<int, int> codePointMap;
    /// <exclude/>
    const int VariationSelectorsSupplementStart = 917760;
    /// <exclude/>
    const int VariationSelectorsSupplementEnd = 917999;
}
