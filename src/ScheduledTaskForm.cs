/*
 * Dialog that collects an interval in minutes and an output folder for a scheduled export. Each
 * text change re-runs RefreshControls, which keeps OK enabled only for valid input. OK and Cancel
 * close the dialog through their DialogResult values, and the caller then reads Interval and
 * OutputDir.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ProcessInformation
{
    public class ScheduledTaskForm : Form
    {
        private Label label1;
        private TextBox IntervalTextBox;
        private Label label2;
        private TextBox OutputFolderTextBox;
        private Button OkButton;
        private Button CancelTaskButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            IntervalTextBox = new TextBox();
            label2 = new Label();
            OutputFolderTextBox = new TextBox();
            OkButton = new Button();
            CancelTaskButton = new Button();
            SuspendLayout();

            label1.AutoSize = true;
            label1.Location = new Point(12, 9);
            label1.Name = "label1";
            label1.Size = new Size(67, 13);
            label1.TabIndex = 0;
            label1.Text = "Interval [min]";

            IntervalTextBox.Location = new Point(85, 6);
            IntervalTextBox.Name = "IntervalTextBox";
            IntervalTextBox.Size = new Size(33, 20);
            IntervalTextBox.TabIndex = 1;
            IntervalTextBox.TextChanged += IntervalTextBox_TextChanged;

            label2.AutoSize = true;
            label2.Location = new Point(12, 35);
            label2.Name = "label2";
            label2.Size = new Size(68, 13);
            label2.TabIndex = 2;
            label2.Text = "Output folder";

            OutputFolderTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            OutputFolderTextBox.Location = new Point(86, 32);
            OutputFolderTextBox.Name = "OutputFolderTextBox";
            OutputFolderTextBox.Size = new Size(469, 20);
            OutputFolderTextBox.TabIndex = 3;
            OutputFolderTextBox.TextChanged += OutputFolderTextBox_TextChanged;

            OkButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            OkButton.DialogResult = DialogResult.OK;
            OkButton.Location = new Point(399, 58);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(75, 23);
            OkButton.TabIndex = 4;
            OkButton.Text = "Ok";
            OkButton.UseVisualStyleBackColor = true;

            CancelTaskButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            CancelTaskButton.DialogResult = DialogResult.Cancel;
            CancelTaskButton.Location = new Point(480, 58);
            CancelTaskButton.Name = "CancelTaskButton";
            CancelTaskButton.Size = new Size(75, 23);
            CancelTaskButton.TabIndex = 5;
            CancelTaskButton.Text = "Cancel";
            CancelTaskButton.UseVisualStyleBackColor = true;

            AcceptButton = OkButton;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(567, 89);
            Controls.Add(CancelTaskButton);
            Controls.Add(OkButton);
            Controls.Add(OutputFolderTextBox);
            Controls.Add(label2);
            Controls.Add(IntervalTextBox);
            Controls.Add(label1);
            MaximizeBox = false;
            MaximumSize = new Size(1000, 127);
            MinimumSize = new Size(300, 127);
            Name = "ScheduledTaskForm";
            Text = "Scheduled Task - Process Info";
            Load += ScheduledTaskForm_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        public int? Interval
        {
            // Null for any text that is not a whole number, such as "1.5" or an empty box. Zero
            // and negative numbers do parse and are then rejected by RefreshControls.
            get { int value; return int.TryParse(IntervalTextBox.Text, out value) ? value : (int?)null; }
        }

        public string OutputDir
        {
            // Returns the text only when it names an existing directory; any exception from the
            // check becomes null.
            get { try { return Directory.Exists(OutputFolderTextBox.Text) ? OutputFolderTextBox.Text : null; } catch (Exception) { return null; } }
        }

        private IContainer components = null;

        public ScheduledTaskForm()
        {
            InitializeComponent();
            // Set after InitializeComponent has attached the TextChanged handlers, so these
            // assignments already run RefreshControls.
            IntervalTextBox.Text = "1";
            OutputFolderTextBox.Text = "c:\\temp";
        }

        private void ScheduledTaskForm_Load(object sender, EventArgs e)
        {
            RefreshControls();
        }

        private void IntervalTextBox_TextChanged(object sender, EventArgs e)
        {
            RefreshControls();
        }

        private void OutputFolderTextBox_TextChanged(object sender, EventArgs e)
        {
            RefreshControls();
        }

        private void RefreshControls()
        {
            // A null interval is not greater than 0, so OK needs a positive whole number and an
            // existing folder.
            OkButton.Enabled = Interval > 0 && OutputDir != null;
        }
    }
}
