/*
 * Shows text in a read-only, monospaced, scrolling window that fills the form. The text can be
 * given at once, or made by a function on a pool thread while the window is already open. In that
 * case the window opens empty, and its text box is filled later through Invoke on the form's
 * thread. Both Show overloads open the window without blocking and return it, so the caller keeps
 * it alive, for example by passing it to Application.Run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ProcessInformation
{
    public class InformationForm : Form
    {
        private TextBox InformationTextBox;

        private IContainer components = null;

        public InformationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run on a thread with a message loop. The inner Show call returns at once, so the
        /// form lives only as long as the caller keeps it.
        /// </summary>
        public static InformationForm Show(String text)
        {
            var informationForm = new InformationForm();
            informationForm.InformationTextBox.Text = text;
            informationForm.Show();
            return informationForm;
        }

        /// <summary>
        /// Opens the window at once and shows the text when getText returns. getText runs on a pool thread, and an
        /// exception from it is shown as the text.
        /// </summary>
        public static InformationForm Show(Func<String> getText)
        {
            // Opening with empty text first lets the window appear before getText ends. Callers
            // that wait for non-empty text treat an empty result as not yet arrived.
            var informationForm = Show(String.Empty);
            ThreadPool.QueueUserWorkItem(_ =>
                                         {
                                             String text;
                                             try
                                             {
                                                 text = getText();
                                             }
                                             catch (Exception ex)
                                             {
                                                 // The whole exception text, with type, message and
                                                 // stack trace, becomes the output. This keeps an
                                                 // exception from going unhandled on the pool thread.
                                                 text = ex.ToString();
                                             }

                                             try
                                             {
                                                 // The text box may only be changed on the thread
                                                 // that owns the form's handle. Invoke runs the
                                                 // assignment there and blocks this pool thread until
                                                 // it is done.
                                                 informationForm.Invoke((Action) (() => informationForm.InformationTextBox.Text = text));
                                             }
                                             catch (InvalidOperationException)
                                             {
                                                 // The window was closed before the text came.
                                             }
                                         });
            return informationForm;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the single text box. With no word wrap and both scroll bars, long lines stay
        /// whole and columns line up in the monospaced font.
        /// </summary>
        private void InitializeComponent()
        {
            InformationTextBox = new TextBox();
            SuspendLayout();

            InformationTextBox.Dock = DockStyle.Fill;
            InformationTextBox.Font = new Font(FontFamily.GenericMonospace, 9f);
            InformationTextBox.Multiline = true;
            InformationTextBox.Name = "InformationTextBox";
            InformationTextBox.ReadOnly = true;
            InformationTextBox.ScrollBars = ScrollBars.Both;
            InformationTextBox.TabIndex = 0;
            InformationTextBox.WordWrap = false;

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(600, 400);
            Controls.Add(InformationTextBox);
            Name = "InformationForm";
            Text = "Process Information";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
