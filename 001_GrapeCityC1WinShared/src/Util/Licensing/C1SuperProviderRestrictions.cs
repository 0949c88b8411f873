/*
 * Decides whether a call is exempt by scanning the current stack for an assembly whose full name
 * contains, in order, the parts of a configured token. Tokens come from a built-in list marked
 * true, and from TrustedCaller attributes on the executing assembly, whose constructors add them
 * marked false. The flag says whether frames from this assembly itself may match. IsTrustedCaller
 * prepares both sets, caches the dictionary, then tests every frame.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
internal sealed class TrustedCallerAttribute : Attribute
{
    /// <summary>
    /// Each built-in entry is a name fragment and a public-key-token fragment separated by ';',
    /// matched in that order.
    /// </summary>
    private static readonly List<string> _tokensOfSpreadControlsDerivedFromC1FlexGrid =
        new List<string>
        {
            "FarPoint.Win.Spread;PublicKeyToken=327c3516b1b18457",
            "FarPoint.Win.Spread;PublicKeyToken=a5fa960294d899e7",
            "GrapeCity.Spreadsheet.WinForms;PublicKeyToken=327c3516b1b18457",
            "GrapeCity.Spreadsheet.WinForms;PublicKeyToken=a5fa960294d899e7",
            "GrapeCity.Win.Spread;PublicKeyToken=327c3516b1b18457",
            "GrapeCity.Win.Spread;PublicKeyToken=a5fa960294d899e7",
            "FarPoint.SpreadDesigner;PublicKeyToken=327c3516b1b18457",
            "FarPoint.SpreadDesigner;PublicKeyToken=a5fa960294d899e7"
        };

    /// <summary>
    /// Stays null until a pass finds TrustedCaller attributes on this assembly. While it is null,
    /// preparation reruns on every call and IsTrustedCaller returns false.
    /// </summary>
    static IDictionary<string, bool> _cachedTokens = null;

    /// <summary>
    /// A single static dictionary that both the built-in list and every attribute constructor write
    /// into.
    /// </summary>
    private static readonly IDictionary<string, bool> _tokens = new Dictionary<string, bool>();

    /// <summary>
    /// Runs when reflection materialises the attribute and registers each token with false. A token
    /// that also appears in the built-in list is overwritten to false.
    /// </summary>
    public TrustedCallerAttribute(params string[] tokens)
    {
        foreach (var token in tokens)
        {
            _tokens[token] = false;
        }
    }

    private static IDictionary<string, bool> _Tokens
    {
        get
        {
            return _tokens;
        }
    }

    internal static bool IsTrustedCaller()
    {
        // Built-in tokens must be added before the attributes are read, because the constructors
        // run during that read and their false flags must win.
        PrepareTokensOfThisAssembly();

        PrepareTokensOfCallingAssembly();

        // No cached dictionary means this assembly carries no TrustedCaller attributes, so the
        // built-in tokens alone trust nobody.
        if (_cachedTokens == null || _cachedTokens.Count == 0)
        {
            return false;
        }

        var thisAssemblyQualifiedName = Assembly.GetExecutingAssembly().FullName;

        if (string.IsNullOrEmpty(thisAssemblyQualifiedName))
        {
            return false;
        }

        var thisAssemblyToken = GetPublicKeyToken(thisAssemblyQualifiedName);

        if (string.IsNullOrEmpty(thisAssemblyToken))
        {
            return false;
        }

        // Every frame is checked, including this licensing code itself, which is why each token
        // carries the flag about matching this assembly.
        var stackTrace = new StackTrace();
        
        var currentFrames = stackTrace.GetFrames();

        if (currentFrames == null || currentFrames.Length == 0)
        {
            return false;
        }

        return currentFrames.Any(stackFrame => IsAssemblyInStackFrameCallingMe(stackFrame, thisAssemblyQualifiedName, thisAssemblyToken));
    }

    private static void PrepareTokensOfThisAssembly()
    {
        if (_cachedTokens != null)
        {
            return;
        }

        foreach (var token in _tokensOfSpreadControlsDerivedFromC1FlexGrid)
        {
            // initialize _tokens with known token values
            _Tokens[token] = true;
        }
    }

    private static void PrepareTokensOfCallingAssembly()
    {
        if (_cachedTokens != null)
        {
            return;
        }

        TrustedCallerAttribute[] attributes = null;
        try
        {
            attributes =
              Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(TrustedCallerAttribute), false)
               as TrustedCallerAttribute[];
        }
        catch
        {
            // Exception happens if this attribute locates out current assembly
            // Treat this as if it doesn't exist
        }

        // Without attributes nothing is cached, so the next call retries.
        if (attributes == null || attributes.Length == 0)
        {
            return;
        }

        if (_Tokens.Count == 0)
        {
            return;
        }

        _cachedTokens = _Tokens;
    }

    private static bool IsAssemblyInStackFrameCallingMe(StackFrame stackFrame, string thisAssemblyQualifiedName, string thisAssemblyToken)
    {
        var stackFrameAssemblyQualifiedName = GetAssemblyName(stackFrame);

        if (string.IsNullOrEmpty(stackFrameAssemblyQualifiedName))
        {
            return false;
        }

        var stackFrameAssemblyToken = GetPublicKeyToken(stackFrameAssemblyQualifiedName);

        if (string.IsNullOrEmpty(stackFrameAssemblyToken))
        {
            return false;
        }

        // A frame belongs to this assembly only when both its full name and its token tail equal
        // the executing assembly's.
        var isThisAssembly = string.Equals(stackFrameAssemblyQualifiedName, thisAssemblyQualifiedName)
                             && string.Equals(stackFrameAssemblyToken, thisAssemblyToken);

        return _cachedTokens.Any(token => ArePartsOfTokenInString(token.Key, stackFrameAssemblyQualifiedName, isThisAssembly, token.Value));
    }

    /// <summary>
    /// Resolves the frame's method to the full name of its reflected type's assembly. Any null step
    /// or exception yields null, and such frames never match.
    /// </summary>
    private static string GetAssemblyName(StackFrame stackFrame)
    {
        try
        {
            var method = stackFrame.GetMethod();

            if (method == null)
            {
                return null;
            }

            var type = method.ReflectedType;

            if (type == null)
            {
                return null;
            }

            var assembly = type.Assembly;

            if (assembly == null)
            {
                return null;
            }

            return assembly.FullName;
        }
        catch
        {
            // Some methods such as COM-methods, emit methods, and anonymous methods throw exceptions
            // Treat this case in the manner that it doesn't have assembly information
        }

        return null;
    }

    /// <summary>
    /// Returns the tail of the name from "PublicKeyToken=" onward, prefix included. For example,
    /// "Lib, Culture=neutral, PublicKeyToken=abc" gives "PublicKeyToken=abc", and a name without a
    /// token gives null.
    /// </summary>
    private static string GetPublicKeyToken(string fullAssemblyName)
    {
        var start = fullAssemblyName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);

        if (start == -1)
        {
            return null;
        }

        return fullAssemblyName.Substring(start);
    }

    /// <summary>
    /// Each ';'-separated part must occur case-insensitively after the end of the previous match; a
    /// miss sets nextIndex to −1 and fails. Only containment is checked, so
    /// "Lib;PublicKeyToken=abc" also matches "Lib.Ext, Culture=neutral, PublicKeyToken=abc".
    /// </summary>
    private static bool ArePartsOfTokenInString(string token, string fullname, bool isThisAssembly, bool permitSuperProvider)
    {
        // Frames of this assembly count only for tokens flagged true.
        if (isThisAssembly && !permitSuperProvider)
        {
            return false;
        }

        var tokenParts = token.Split(';');

        if (tokenParts == null && tokenParts.Length == 0)
        {
            return false;
        }

        var nextIndex = 0;
        foreach (var part in tokenParts)
        {
            nextIndex = fullname.IndexOf(part, nextIndex, StringComparison.OrdinalIgnoreCase);
            if (nextIndex == -1)
            {
                break;
            }
            nextIndex += part.Length;
        }

        return nextIndex >= 0;
    }
}
