using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RibbonExample
{
    static class Program
    {
        // Opens the ribbon form; without a licence the ribbon stops at the licence check, and the program shows why instead.
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Form form;
            try
            {
                form = new MainForm();
            }
            catch (LicenseException ex)
            {
                form = new Form { Text = "C1.Win.Ribbon example", ClientSize = new Size(480, 120) };
                form.Controls.Add(new Label
                {
                    Dock = DockStyle.Fill,
                    Padding = new Padding(12),
                    Text = "C1Ribbon and C1StatusBar need a licence and none was found, so they stop at the licence check:\r\n\r\n" + ex.Message,
                });
            }
            Application.Run(form);
        }
    }
}
