/*
 * Internal enumerations grouped in the shared themes namespace and kept inside the assembly. None
 * is marked [Flags], so every member is a single choice rather than a bit to combine. Several
 * lists repeat another enum member for member, which makes their integer values line up. The ones
 * with an explicit byte base are stored in one byte.
 */
using System;

namespace C1.Win.Themes.Shared
{
    /// <summary>
    /// General comes first, so it is the value of an unset field of this type.
    /// </summary>
    internal enum AlignHorzEnum
    {
        General,
        Near,
        Center,
        Far,
        Justify
    }

    internal enum AlignVertEnum
    {
        Top,
        Center,
        Bottom
    }

    /// <summary>
    /// Explicit values run 0 to 6 with no gaps, and None at 0 is the default.
    /// </summary>
    internal enum BackgroundGradient
	{
		None = 0,
		Automatic = 0x1,
		Silver = 0x2,
		Blue = 0x3,
		Gold = 0x4,
		Olive = 0x5,
		Vista = 0x6
	}

    internal enum BackgroundPictureDrawModeEnum
    {
        Center,
        Stretch,
        Tile,
        Fill
    }

    /// <summary>
    /// Explicit values 0 to 7 keep each border's number fixed even if members are reordered.
    /// </summary>
    internal enum BorderType
    {
        None = 0,
        Flat = 1,
        Raised = 2,
        Inset = 3,
        Groove = 4,
        Fillet = 5,
        RaisedBevel = 6,
        InsetBevel = 7
    }

    internal enum Chart_AlignImageEnum
    {
        Hide,
        Left,
        Right,
        Top,
        Bottom,
        Center,
        Scale,
        Stretch,
        Tile
    }

    /// <summary>
    /// NotSet sits at 0, so a default value reads as NotSet, apart from the explicit None at 1.
    /// </summary>
    internal enum Chart_BorderStyleEnum
    {
        NotSet,
        None,
        Empty,
        Solid,
        Raised,
        Inset,
        RaisedBevel,
        InsetBevel,
        Groove,
        Fillet,
        Double,
        Dashed,
        Opaque
    }

    /// <summary>
    /// The two negative members keep Standard at 0 and the named schemes at 1 through 21, so those
    /// stay non-negative.
    /// </summary>
    internal enum Chart_ColorGeneration
    {
        CopyCurrentToCustom = -2,
        Custom = -1,
        Standard = 0,
        Office = 1,
        GrayScale = 2,
        Apex = 3,
        Aspect = 4,
        Civic = 5,
        Concourse = 6,
        Equity = 7,
        Flow = 8,
        Foundry = 9,
        Median = 10,
        Metro = 11,
        Module = 12,
        Opulent = 13,
        Oriel = 14,
        Origin = 15,
        Paper = 16,
        Solstice = 17,
        Technic = 18,
        Trek = 19,
        Urban = 20,
        Verve = 21
    }

    /// <summary>
    /// Only None is explicit; the rest count up from it, giving Horizontal 1 through FromCenter 10,
    /// the same numbers C1MapGradientStyle spells out.
    /// </summary>
    internal enum Chart_GradientStyleEnum
    {
        None = 0,
        Horizontal,
        HorizontalCenter,
        Vertical,
        VerticalCenter,
        Diagonal,
        DiagonalCenter,
        DiagonalBack,
        DiagonalBackCenter,
        Radial,
        FromCenter
    }

    internal enum Chart_RotationEnum
    {
        Rotate0,
        Rotate90,
        Rotate180,
        Rotate270
    }

    internal enum CheckBoxStyleEnum
    {
        System,
        Office2007Black,
        Office2007Blue,
        Office2007Silver,
        Office2010Black,
        Office2010Blue,
        Office2010Silver,
        Office2013,
        Windows10,
        Office365White,
        Office365Black
    }

    internal enum DataFilter_CaptionGlyphType
    {
        Default,
        Arrow
    }

    internal enum DataFilter_GlyphSize
    {
        Small,
        Medium,
        Large
    }

    internal enum Dock_SizeMode
    {
        Normal,
        Fit,
        FillToEnd
    }

    /// <summary>
    /// The byte base stores each value in one byte, as do the other Flex_ enums and Alignment here.
    /// </summary>
    internal enum Flex_BorderAlign : byte
    {
        Inside,
        Center,
        Outside
    }

    internal enum Flex_BorderDirEnum : byte
    {
        Both,
        Horizontal,
        Vertical,
        BothDifferent
    }

    internal enum Flex_BorderStyleEnum : byte
    {
        None,
        Flat,
        Double,
        Raised,
        Inset,
        Groove,
        Fillet,
        Dotted
    }

    /// <summary>
    /// None is last at 4, so the default value of this type is TextOnly, not None.
    /// </summary>
    internal enum Flex_DisplayEnum : byte
    {
        TextOnly,
        ImageOnly,
        Overlay,
        Stack,
        None
    }

    internal enum Flex_FocusRectEnum : byte
    {
        None,
        Light,
        Heavy,
        Solid,
        Raised,
        Inset,
        Background
    }

    internal enum Flex_IconsStyle : byte
    {
        Default,
        Office365
    }

    internal enum Flex_MarqueeBorderMode : byte
    {
        None,
        CellRange
    }

    internal enum Flex_TextDirectionEnum : byte
    {
        Normal,
        Up,
        Down
    }

    internal enum Flex_TextEffectEnum : byte
    {
        Flat,
        Raised,
        Inset
    }

    /// <summary>
    /// Members take consecutive values 0 through 13, not powers of two.
    /// </summary>
    internal enum Flex_TreeStyleFlags : byte
    {
        None,
        Lines,
        Symbols,
        ButtonBar,
        Leaf,
        Columns,
        Complete,
        Simple,
        CompleteLeaf,
        SimpleLeaf,
        SimpleColumns,
        SimpleLeafColumns,
        SymbolsAndColumns,
        SymbolsAndBar
    }

	/// <summary>
	/// Explicit values 0 to 7 fix each position's number.
	/// </summary>
	internal enum ForegroundPicturePosition
	{
		Near = 0,
		Far = 1,
		LeftOfText = 2,
		RightOfText = 3,
		TopOfText = 4,
		BottomOfText = 5,
		PictureOnly = 6,
		TextOnly = 7,
	}

	/// <summary>
	/// Same 17 members in the same order as the public Palette enum, so Standard is 0 and Custom is
	/// 16 in both.
	/// </summary>
	internal enum FlexChartPalette
	{
		Standard,
		Cocoa,
		Coral,
		Dark,
		Highcontrast,
		Light,
		Midnight,
		Modern,
		Organic,
		Slate,
		Zen,
		Cyborg,
		Superhero,
		Flatly,
		Darkly,
		Cerulean,
		Custom
	}

	/// <summary>
	/// NotSet at 0 is the default value.
	/// </summary>
	internal enum Alignment : byte
	{
		NotSet,
		Near,
		Far,
		Center,
		Spread
	}

	/// <summary>
	/// Solid is 1 here but 0 in C1MapDashStyle, so each shared name differs by one between the two
	/// lists; DashDot is 4 here and 3 there.
	/// </summary>
	internal enum C1GaugeBorderStyle
	{
		None = 0,
		Solid = 1,
		Dash = 2,
		Dot = 3,
		DashDot = 4,
		DashDotDot = 5
	}

	internal enum C1MapDashStyle
	{
		Solid,
		Dash,
		Dot,
		DashDot,
		DashDotDot
	}

	/// <summary>
	/// Explicit values match Chart_GradientStyleEnum member for member, from None at 0 to
	/// FromCenter at 10.
	/// </summary>
	internal enum C1MapGradientStyle
	{
		None = 0,
		Horizontal = 1,
		HorizontalCenter = 2,
		Vertical = 3,
		VerticalCenter = 4,
		Diagonal = 5,
		DiagonalCenter = 6,
		DiagonalBack = 7,
		DiagonalBackCenter = 8,
		Radial = 9,
		FromCenter = 10,
	}
}
