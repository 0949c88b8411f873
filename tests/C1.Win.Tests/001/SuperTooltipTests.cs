using System.Drawing;
using System.Windows.Forms;
using C1.Win.SuperTooltip;
using Xunit;

namespace C1.Win.Tests
{
    // The tooltip the ribbon, the status bar and the input drop-downs show through.
    public class SuperTooltipTests
    {
        [Fact]
        public void ShowRaisesPopupThatMovesRetextsOrCancelsAndHideCloses()
        {
            using (var form = new Form())
            using (var tip = new C1SuperTooltipBase())
            {
                form.Show();
                string shown = null;
                tip.Popup += (s, e) =>
                {
                    Assert.Same(form, e.Control);
                    e.Cancel = e.Text == "cancel";
                    e.Text = "<b>Bold</b> &amp; " + e.Text;
                    e.Location = new Point(40, 50);
                    shown = e.Text;
                };

                tip.Show("cancel", form);
                Assert.False(tip.IsVisible);

                tip.Show("text", form, Point.Empty);
                Assert.Equal("<b>Bold</b> &amp; text", shown);
                Assert.True(tip.IsVisible);
                Assert.True(tip.TrackingMode);

                tip.Active = false;
                Assert.False(tip.IsVisible);
                Assert.False(tip.TrackingMode);
                tip.Show("text", form);
                Assert.False(tip.IsVisible);
            }
        }
    }
}
