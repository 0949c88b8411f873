using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace InputExample
{
    static class Program
    {
        // Opens the form of Input controls; without a licence the first control stops at the licence check, and the
        // program shows why instead.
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
                form = new Form { Text = "C1.Win.Input example", ClientSize = new Size(480, 120) };
                form.Controls.Add(new Label
                {
                    Dock = DockStyle.Fill,
                    Padding = new Padding(12),
                    Text = "The C1.Win.Input controls need a licence and none was found, so they stop at the licence check:\r\n\r\n" + ex.Message,
                });
            }
            Application.Run(form);
        }
    }
}
