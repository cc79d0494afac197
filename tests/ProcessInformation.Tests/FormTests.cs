/*
 * xUnit tests that drive the forms directly: the OK button rule of the scheduling dialog, the
 * information window's delayed text, and the main window's process list. Controls are found by
 * name through Controls[...], so renaming a control breaks these lookups. Delayed results are
 * awaited by PumpUntil, which runs the message loop with DoEvents so that Invoke calls from pool
 * threads can finish on the test thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Forms are created and pumped on each test's own thread, one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProcessInformation.Tests
{
    public class FormTests
    {
        /// <summary>
        /// OK is expected to be enabled only when "5" is paired with an existing folder. An empty
        /// interval, "1.5", "0" or a missing folder each leave it disabled.
        /// </summary>
        [Theory]
        [InlineData("5", true, true)]
        [InlineData("", true, false)]
        [InlineData("1.5", true, false)]
        [InlineData("0", true, false)]
        [InlineData("5", false, false)]
        public void ScheduledTaskFormEnablesOkOnlyForPositiveIntervalAndExistingFolder(string interval, bool folderExists, bool okEnabled)
        {
            using (var form = new ScheduledTaskForm())
            {
                form.Controls["IntervalTextBox"].Text = interval;
                // A new GUID under the temp path names a folder that does not exist.
                form.Controls["OutputFolderTextBox"].Text = folderExists ? Path.GetTempPath() : Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Assert.Equal(okEnabled, form.Controls["OkButton"].Enabled);
            }
        }

        [Fact]
        public void InformationFormShowsTheTextOrTheException()
        {
            using (var form = InformationForm.Show(() => "the text"))
                Assert.Equal("the text", WaitForText(form));
            // The exception's message must appear in the text that takes the place of the result.
            using (var form = InformationForm.Show(() => { throw new InvalidOperationException("the failure"); }))
                Assert.Contains("the failure", WaitForText(form));
        }

        [Fact]
        public void MainFormListsTheProcessesSortedByNameAndRefreshComesBack()
        {
            using (var form = new MainForm())
            {
                form.Show();
                var list = (ListView) form.Controls["ProcessListView"];
                var refreshButton = ((ToolStrip) form.Controls["toolStrip1"]).Items["RefreshButton"];
                // The refresh button turning enabled again is taken as the sign that loading has
                // ended.
                PumpUntil(() => refreshButton.Enabled);
                var names = list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
                // Names in column 1 must already be in the order given by the default string
                // comparer.
                Assert.Equal(names.OrderBy(n => n), names);
                // Column 0 holds the id, and the test's own process must be listed.
                Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.Text == System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
            }
        }

        private static string WaitForText(Form form)
        {
            var textBox = form.Controls["InformationTextBox"];
            // The window opens empty, so any non-empty text means the result has arrived.
            PumpUntil(() => textBox.Text != "");
            return textBox.Text;
        }

        private static void PumpUntil(Func<bool> done)
        {
            // After 30 seconds the loop gives up without failing, and the caller's assert then
            // reports what it finds.
            var end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
                Application.DoEvents();
        }
    }
}
