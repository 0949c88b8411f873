/*
 * Provides a bottom toolbar element that sets its style and height from the style set before the
 * base applies it, reports hot-state changes, and accepts drops of draggable elements other than
 * item panels.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using V = System.Drawing.Imaging;
using G = C1.Util;
using C1.Framework;
using C1.Win.Ribbon.Localization;
namespace C1.Win.Ribbon {
	#region BottomToolBarElement class
	internal class BottomToolBarElement : XRibbonElement {
		#region Constructor, Initializer, Disposer
		internal BottomToolBarElement(IRibbonItem owner) : base(owner) {
		}
		#endregion
		#region Override of XRibbonElement
		public override bool IsDraggable { get { return false; } }
		public override bool CanAcceptDrop(XRibbonElement dragElement) {
			return dragElement.IsDraggable && !(dragElement is ItemPanelElement);
		}
		public override Element HitTest(Point pt) {
			// While a control is being installed, only XRibbonElement children are hit-tested,
			// last-added first, with the point moved into this element's coordinates; an invisible
			// toolbar returns no hit.
			if (!IsInstallingControl()) return base.HitTest(pt);
			if (!Visible) return null;
			pt.Offset(-Bounds.X, -Bounds.Y);
			for (int i = Children.Count - 1; 0 <= i; i--) {
				Element c = Children[i];
				if (!(c is XRibbonElement)) continue;
				Element hit = c.HitTest(pt);
				if (hit != null) return hit;
			}
			return null;
		}
		internal override void ApplyStyleSet(XStyleSet styleSet) {
			Style = styleSet[XRibbonStyles.BottomToolBar];
			Height = RibbonItem.LogicalToDeviceUnits(styleSet.CurrentRibbonStyle.ConstSet[StyleConst.QatItemHeight]);
			base.ApplyStyleSet(styleSet);
		}
		protected override void OnStateChanged(ElementFlags oldStates) {
			base.OnStateChanged(oldStates);
			// The XOR makes the notification fire only when the hot flag actually flips.
			if (IsHot ^ ((oldStates & ElementFlags.Hot) == ElementFlags.Hot))
				OnHotStateChanged();
		}
		#endregion
		#region Properties
		internal bool HasVisibleChildren { get { return Visible && 0 < Children.Count; } }
		#endregion
	}
	#endregion
}
