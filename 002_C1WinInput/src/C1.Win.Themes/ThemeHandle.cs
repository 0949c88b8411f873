/*
 * Supplies the oldest and current theme version strings for controls: Min is "1.0 5.0.20133.12"
 * and Current is "1.1 5.0.20141.20", both from ThemeVersions.
 */
using System.Windows.Forms;

namespace C1.Win.Themes
{
	internal class ControlThemeVersion
	{
        public ControlThemeVersion()
        {

        }

        public static readonly string Min = ThemeVersions.ThemeFullVersion2013;
        public static readonly string Current = ThemeVersions.ThemeFullVersion2014;
	}
}
