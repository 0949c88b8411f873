namespace FlexChart_Sample
{
    partial class Form1
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            c1FlexChart1 = new C1.Win.Chart.FlexChart();
            c1CommandHolder1 = new C1.Win.C1Command.C1CommandHolder(components);
            BtnAddDataPoint = new C1.Win.C1Command.C1CommandButton();
            BtnToggleZeroLinePosition = new C1.Win.C1Command.C1CommandButton();
            BtnToggleAxisZeroLineVisibility = new C1.Win.C1Command.C1CommandButton();
            BtnToggleMajorGridVisibility = new C1.Win.C1Command.C1CommandButton();
            BtnToggleChartType = new C1.Win.C1Command.C1CommandButton();
            BtnAddSeries = new C1.Win.C1Command.C1CommandButton();
            checkBox1 = new CheckBox();
            btnResetAxisScale = new C1.Win.C1Command.C1CommandButton();
            label1 = new Label();
            c1FlexChart2 = new C1.Win.Chart.FlexChart();
            btnChangeAxisStyle = new C1.Win.C1Command.C1CommandButton();
            ((System.ComponentModel.ISupportInitialize)c1FlexChart1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)c1CommandHolder1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BtnAddDataPoint).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BtnToggleZeroLinePosition).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BtnToggleAxisZeroLineVisibility).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BtnToggleMajorGridVisibility).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BtnToggleChartType).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BtnAddSeries).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnResetAxisScale).BeginInit();
            ((System.ComponentModel.ISupportInitialize)c1FlexChart2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)btnChangeAxisStyle).BeginInit();
            SuspendLayout();
            // 
            // c1FlexChart1
            // 
            c1FlexChart1.AxisX.DataLabel.LabelsVisibility = C1.Win.Chart.DataLabelVisibility.Series;
            c1FlexChart1.AxisY.DataLabel.TrimWhiteSpaces = false;
            c1FlexChart1.AxisY.DataLabel.Visible = true;
            c1FlexChart1.Location = new Point(77, 35);
            c1FlexChart1.Name = "c1FlexChart1";
            c1FlexChart1.ToolTip.Content = resources.GetString("c1FlexChart1.ToolTip.Content");
            c1FlexChart1.ToolTip.Enabled = false;
            c1FlexChart1.Size = new Size(800, 320);
            c1FlexChart1.TabIndex = 0;
            c1FlexChart1.Text = "FlexChart of Data Range in Multi-Series";
            // 
            // c1CommandHolder1
            // 
            c1CommandHolder1.Owner = this;
            // 
            // BtnAddDataPoint
            // 
            BtnAddDataPoint.Location = new Point(233, 361);
            BtnAddDataPoint.Margin = new Padding(2);
            BtnAddDataPoint.Name = "BtnAddDataPoint";
            BtnAddDataPoint.Size = new Size(142, 24);
            BtnAddDataPoint.TabIndex = 30;
            BtnAddDataPoint.Text = "Change data point";
            BtnAddDataPoint.Click += addDataPoint_Click;
            // 
            // BtnToggleZeroLinePosition
            // 
            BtnToggleZeroLinePosition.Location = new Point(400, 362);
            BtnToggleZeroLinePosition.Margin = new Padding(2);
            BtnToggleZeroLinePosition.Name = "BtnToggleZeroLinePosition";
            BtnToggleZeroLinePosition.Size = new Size(179, 24);
            BtnToggleZeroLinePosition.TabIndex = 29;
            BtnToggleZeroLinePosition.Text = "Toggle zero line position";
            BtnToggleZeroLinePosition.Click += toggleZeroLinePosition_Click;
            // 
            // BtnToggleAxisZeroLineVisibility
            // 
            BtnToggleAxisZeroLineVisibility.Location = new Point(598, 362);
            BtnToggleAxisZeroLineVisibility.Margin = new Padding(2);
            BtnToggleAxisZeroLineVisibility.Name = "BtnToggleAxisZeroLineVisibility";
            BtnToggleAxisZeroLineVisibility.Size = new Size(191, 24);
            BtnToggleAxisZeroLineVisibility.TabIndex = 28;
            BtnToggleAxisZeroLineVisibility.Text = "Toggle axis zero line visibility";
            BtnToggleAxisZeroLineVisibility.Click += toggleAxisZeroLineVisibility_Click;
            // 
            // BtnToggleMajorGridVisibility
            // 
            BtnToggleMajorGridVisibility.Location = new Point(233, 413);
            BtnToggleMajorGridVisibility.Margin = new Padding(2);
            BtnToggleMajorGridVisibility.Name = "BtnToggleMajorGridVisibility";
            BtnToggleMajorGridVisibility.Size = new Size(178, 24);
            BtnToggleMajorGridVisibility.TabIndex = 32;
            BtnToggleMajorGridVisibility.Text = "Toggle major grid visibility";
            BtnToggleMajorGridVisibility.Click += toggleMajorGridVisibility_Click;
            // 
            // BtnToggleChartType
            // 
            BtnToggleChartType.Location = new Point(233, 387);
            BtnToggleChartType.Margin = new Padding(2);
            BtnToggleChartType.Name = "BtnToggleChartType";
            BtnToggleChartType.Size = new Size(132, 24);
            BtnToggleChartType.TabIndex = 37;
            BtnToggleChartType.Text = "Toggle chart type";
            BtnToggleChartType.Click += ToggleType_Click;
            // 
            // BtnAddSeries
            // 
            BtnAddSeries.Location = new Point(599, 387);
            BtnAddSeries.Margin = new Padding(2);
            BtnAddSeries.Name = "BtnAddSeries";
            BtnAddSeries.Size = new Size(156, 24);
            BtnAddSeries.TabIndex = 34;
            BtnAddSeries.Text = "Add series into chart";
            BtnAddSeries.Click += AddSeries_Click;
            // 
            // checkBox1
            // 
            checkBox1.AutoSize = true;
            checkBox1.Checked = true;
            checkBox1.CheckState = CheckState.Checked;
            checkBox1.Location = new Point(599, 415);
            checkBox1.Margin = new Padding(2);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new Size(117, 19);
            checkBox1.TabIndex = 35;
            checkBox1.Text = "Show axis Label";
            checkBox1.UseVisualStyleBackColor = true;
            checkBox1.CheckedChanged += checkBox1_CheckedChanged;
            // 
            // btnResetAxisScale
            // 
            btnResetAxisScale.Location = new Point(237, 466);
            btnResetAxisScale.Margin = new Padding(2);
            btnResetAxisScale.Name = "btnResetAxisScale";
            btnResetAxisScale.Size = new Size(156, 39);
            btnResetAxisScale.TabIndex = 38;
            btnResetAxisScale.Text = "Reset Axis Scale to Auto";
            btnResetAxisScale.Click += btnResetAxisScale_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(359, 474);
            label1.Margin = new Padding(2, 0, 2, 0);
            label1.Name = "label1";
            label1.Size = new Size(417, 15);
            label1.TabIndex = 16;
            label1.Text = "Note : Axis scale is calculated based on Min, Max, Origin, MajorUnit, Reversed and ZeroLine properties";
            // 
            // c1FlexChart2
            // 
            c1FlexChart2.AxisX.DataLabel.LabelsVisibility = C1.Win.Chart.DataLabelVisibility.Series;
            c1FlexChart2.AxisY.DataLabel.TrimWhiteSpaces = false;
            c1FlexChart2.AxisY.DataLabel.Visible = true;
            c1FlexChart2.Location = new Point(77, 521);
            c1FlexChart2.Name = "c1FlexChart2";
            c1FlexChart2.ToolTip.Content = resources.GetString("c1FlexChart2.ToolTip.Content");
            c1FlexChart2.ToolTip.Enabled = false;
            c1FlexChart2.Size = new Size(800, 272);
            c1FlexChart2.TabIndex = 0;
            c1FlexChart2.Text = "FlexChart of Data Range in Multi-Series";
            // 
            // btnChangeAxisStyle
            // 
            btnChangeAxisStyle.Location = new Point(233, 439);
            btnChangeAxisStyle.Margin = new Padding(2);
            btnChangeAxisStyle.Name = "btnChangeAxisStyle";
            btnChangeAxisStyle.Size = new Size(130, 22);
            btnChangeAxisStyle.TabIndex = 42;
            btnChangeAxisStyle.Text = "Change axis style";
            btnChangeAxisStyle.Click += SetCustomAxisStyle_Click;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(958, 802);
            Controls.Add(btnChangeAxisStyle);
            Controls.Add(btnResetAxisScale);
            Controls.Add(BtnToggleChartType);
            Controls.Add(BtnAddSeries);
            Controls.Add(checkBox1);
            Controls.Add(BtnToggleMajorGridVisibility);
            Controls.Add(BtnAddDataPoint);
            Controls.Add(BtnToggleZeroLinePosition);
            Controls.Add(BtnToggleAxisZeroLineVisibility);
            Controls.Add(label1);
            Controls.Add(c1FlexChart2);
            Controls.Add(c1FlexChart1);
            Margin = new Padding(2);
            Name = "Form1";
            Text = "FlexChart_Sample";
            ((System.ComponentModel.ISupportInitialize)c1FlexChart1).EndInit();
            ((System.ComponentModel.ISupportInitialize)c1CommandHolder1).EndInit();
            ((System.ComponentModel.ISupportInitialize)BtnAddDataPoint).EndInit();
            ((System.ComponentModel.ISupportInitialize)BtnToggleZeroLinePosition).EndInit();
            ((System.ComponentModel.ISupportInitialize)BtnToggleAxisZeroLineVisibility).EndInit();
            ((System.ComponentModel.ISupportInitialize)BtnToggleMajorGridVisibility).EndInit();
            ((System.ComponentModel.ISupportInitialize)BtnToggleChartType).EndInit();
            ((System.ComponentModel.ISupportInitialize)BtnAddSeries).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnResetAxisScale).EndInit();
            ((System.ComponentModel.ISupportInitialize)c1FlexChart2).EndInit();
            ((System.ComponentModel.ISupportInitialize)btnChangeAxisStyle).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private C1.Win.Chart.FlexChart c1FlexChart1;
        private C1.Win.C1Command.C1CommandHolder c1CommandHolder1;
        private C1.Win.C1Command.C1CommandButton BtnAddDataPoint;
        private C1.Win.C1Command.C1CommandButton BtnToggleZeroLinePosition;
        private C1.Win.C1Command.C1CommandButton BtnToggleAxisZeroLineVisibility;
        private C1.Win.C1Command.C1CommandButton BtnToggleMajorGridVisibility;
        private C1.Win.C1Command.C1CommandButton BtnToggleChartType;
        private C1.Win.C1Command.C1CommandButton BtnAddSeries;
        private CheckBox checkBox1;
        private C1.Win.C1Command.C1CommandButton btnResetAxisScale;
        private Label label1;
        private C1.Win.Chart.FlexChart c1FlexChart2;
        private C1.Win.C1Command.C1CommandButton btnChangeAxisStyle;
    }
}
