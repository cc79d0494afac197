/*
 * Lists running processes and lets the user view details for the selected ones or start a
 * repeating export of their information. RefreshProcesses fetches the list on a thread-pool thread
 * through ProcessInformationService and hands the result back to the UI thread through InvokeUi,
 * with the toolbar disabled while it runs. Changes to the selection decide which buttons are
 * enabled. Whether _scheduledTask is set decides whether Start or Stop is shown. Only one
 * ScheduledTask exists at a time; it is built from the current selection and the values of a
 * ScheduledTaskForm dialog that is created once and reused.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ProcessInformation
{
    public class MainForm : Form
    {
        /// <summary>
        /// Last fetched process list. It is null while a refresh runs or after one fails, and it is
        /// written on the worker thread before the UI callback reads it.
        /// </summary>
        private ProcessDisplayInfo[] _processes;
        /// <summary>
        /// The running export, or null when there is none; whether it is set decides which of Start
        /// and Stop is visible.
        /// </summary>
        private ScheduledTask _scheduledTask;
        /// <summary>
        /// Created on the first Start click and kept, so the dialog reopens with the values last
        /// entered.
        /// </summary>
        private ScheduledTaskForm _scheduledTaskForm;
        private ListView ProcessListView;
        private ColumnHeader IdColumn;
        private ColumnHeader NameColumn;
        private ToolStrip toolStrip1;
        private ToolStripButton RefreshButton;
        private ColumnHeader PathColumn;
        private ToolStripButton StartButton;
        private ToolStripButton StopButton;
        private ToolStripLabel RefreshingLabel;
        private ToolStripButton ShowButton;
        /// <summary>
        /// Maps each selected row back to its entry in _processes by the ID in the row's first
        /// column. Single throws if no entry, or more than one entry, has that ID. With no
        /// selection it returns an empty array without reading _processes.
        /// </summary>
        private ProcessDisplayInfo[] SelectedProcesses
        {
            get
            {
                return ProcessListView.SelectedItems.Cast<ListViewItem>().Select(
                    i => _processes.Single(p => p.ProcessId == Convert.ToInt32(i.Text))).ToArray();
            }
        }

        private IContainer components = null;

        public MainForm()
        {
            InitializeComponent();
        }

        void ProcessListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshShowSelected();
            RefreshScheduledTask();
        }

        private void RefreshShowSelected()
        {
            ShowButton.Enabled = ProcessListView.SelectedIndices.Count > 0;
        }

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            RefreshProcesses();
        }

        private ListViewItem CreateListViewItem(ProcessDisplayInfo processInfo)
        {
            return new ListViewItem(processInfo.ProcessId.ToString())
            {
                SubItems =
                    {
                        processInfo.ShortName, 
                        processInfo.FullName
                    }
            };
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            RefreshScheduledTask();
            RefreshProcesses();
        }

        private void RefreshScheduledTask()
        {
            // Exactly one of Start and Stop is visible. Start is enabled only when rows are
            // selected, because the task is built from the selected processes.
            StartButton.Visible = _scheduledTask == null;
            StopButton.Visible = _scheduledTask != null;
            StartButton.Enabled = ProcessListView.SelectedIndices.Count > 0;
        }

        private void RefreshProcesses()
        {
            // Every action is disabled while the list is empty and being refilled, so nothing
            // reads the selection or _processes before the new list arrives.
            RefreshButton.Enabled = false;
            StartButton.Enabled = false;
            StopButton.Enabled = false;
            ShowButton.Enabled = false;
            RefreshingLabel.Visible = true;

            ProcessListView.Items.Clear();
            _processes = null;

            // The fetch launches helper programs, so it runs off the UI thread; its outcome is
            // carried back to the UI thread by InvokeUi.
            ThreadPool.QueueUserWorkItem(_ =>
                                         {
                                             Exception exception = null;
                                             try
                                             {
                                                 _processes = ProcessInformationService.GetProcessList();
                                             }
                                             catch (Exception ex)
                                             {
                                                 // Caught here so the failure can be shown on the UI
                                                 // thread instead of escaping the worker thread.
                                                 exception = ex;
                                             }
                                             
                                             InvokeUi(() =>
                                                      {
                                                          if (exception != null)
                                                          {
                                                              // On failure the list stays empty and _processes
                                                              // stays null, which SelectedProcesses never reads
                                                              // because nothing can be selected.
                                                              InformationForm.Show(exception.ToString());
                                                          }
                                                          else
                                                          {
                                                              // Rows are added sorted by short name, not in the
                                                              // order the helpers returned them.
                                                              foreach (var processInfo in _processes.OrderBy(p => p.ShortName))
                                                                  ProcessListView.Items.Add(CreateListViewItem(processInfo));
                                                          }

                                                          // This runs on both the success and the failure
                                                          // path. Stop is enabled here without a check, but
                                                          // RefreshScheduledTask decides whether it is
                                                          // visible.
                                                          RefreshButton.Enabled = true;
                                                          StopButton.Enabled = true;
                                                          RefreshShowSelected();
                                                          RefreshScheduledTask();
                                                          RefreshingLabel.Visible = false;
                                                      });
                                         });
        }

        void ProcessListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ShowSelectedProcessInfo();
        }

        private void ShowSelectedProcessInfo()
        {
            // Copied into a local so the lambda uses the selection as it was at the click, not the
            // selection at whatever time InformationForm runs it.
            var selectedProcesses = SelectedProcesses;
            InformationForm.Show(() => ProcessInformationService.GetProcessInformation(selectedProcesses));
        }

        private void StartButton_Click(object sender, EventArgs e)
        {
            // Ignored while a task exists, so a second task is never started on top of the first.
            if (_scheduledTask != null)
                return;

            if (_scheduledTaskForm == null)
            {
                _scheduledTaskForm = new ScheduledTaskForm
                {
                    StartPosition = FormStartPosition.CenterParent
                };
            }

            if (_scheduledTaskForm.ShowDialog(this) == DialogResult.OK)
            {
                // The dialog enables OK only when Interval is positive and OutputDir names an
                // existing folder; for example, an interval of 5 gives a five-minute period.
                _scheduledTask = new ScheduledTask(SelectedProcesses, _scheduledTaskForm.OutputDir,
                                                   TimeSpan.FromMinutes(_scheduledTaskForm.Interval.Value));
                // Start writes the first file at once on this thread, before the timer takes over.
                _scheduledTask.Start();
                RefreshScheduledTask();
            }
        }

        private void StopButton_Click(object sender, EventArgs e)
        {
            if (_scheduledTask == null)
                return;

            // Stop only prevents further runs; a run already in progress still finishes and writes
            // its file.
            _scheduledTask.Stop();
            _scheduledTask = null;
            RefreshScheduledTask();
        }

        private void ShowButton_Click(object sender, EventArgs e)
        {
            ShowSelectedProcessInfo();
        }

        private void InvokeUi(Action action)
        {
            try
            {
                // Invoke blocks the worker thread until the action has run on the UI thread.
                this.Invoke(action);
            }
            catch (InvalidOperationException)
            {
                // The window was closed before the refresh ended, so there is nothing to update.
                if (IsHandleCreated) throw;
            }
        }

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
            ProcessListView = new ListView();
            IdColumn = new ColumnHeader();
            NameColumn = new ColumnHeader();
            PathColumn = new ColumnHeader();
            toolStrip1 = new ToolStrip();
            RefreshButton = new ToolStripButton();
            StartButton = new ToolStripButton();
            StopButton = new ToolStripButton();
            RefreshingLabel = new ToolStripLabel();
            ShowButton = new ToolStripButton();
            toolStrip1.SuspendLayout();
            SuspendLayout();

            ProcessListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ProcessListView.Columns.AddRange(new[] {IdColumn, NameColumn, PathColumn});
            ProcessListView.FullRowSelect = true;
            ProcessListView.HideSelection = false;
            ProcessListView.Location = new Point(0, 28);
            ProcessListView.Name = "ProcessListView";
            ProcessListView.Size = new Size(792, 467);
            ProcessListView.TabIndex = 1;
            ProcessListView.UseCompatibleStateImageBehavior = false;
            ProcessListView.View = View.Details;
            ProcessListView.SelectedIndexChanged += ProcessListView_SelectedIndexChanged;
            ProcessListView.MouseDoubleClick += ProcessListView_MouseDoubleClick;

            IdColumn.Text = "Id";

            NameColumn.Text = "Name";
            NameColumn.Width = 153;

            PathColumn.Text = "Path";
            PathColumn.Width = 500;

            toolStrip1.Items.AddRange(new ToolStripItem[] {RefreshButton, ShowButton, StartButton, StopButton, RefreshingLabel});
            toolStrip1.Location = new Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new Size(792, 25);
            toolStrip1.TabIndex = 2;
            toolStrip1.Text = "toolStrip1";

            RefreshButton.Image = Properties.Resources.refresh;
            RefreshButton.ImageTransparentColor = Color.Magenta;
            RefreshButton.Name = "RefreshButton";
            RefreshButton.Size = new Size(66, 22);
            RefreshButton.Text = "Refresh";
            RefreshButton.Click += RefreshButton_Click;

            StartButton.Image = Properties.Resources.start;
            StartButton.ImageTransparentColor = Color.Magenta;
            StartButton.Name = "StartButton";
            StartButton.Size = new Size(51, 22);
            StartButton.Text = "Start";
            StartButton.Click += StartButton_Click;

            StopButton.Image = Properties.Resources.stop;
            StopButton.ImageTransparentColor = Color.Magenta;
            StopButton.Name = "StopButton";
            StopButton.Size = new Size(51, 22);
            StopButton.Text = "Stop";
            StopButton.Click += StopButton_Click;

            RefreshingLabel.Image = Properties.Resources.hourglass;
            RefreshingLabel.Name = "RefreshingLabel";
            RefreshingLabel.Size = new Size(88, 22);
            RefreshingLabel.Text = "Refreshing...";

            ShowButton.Image = Properties.Resources.information;
            ShowButton.ImageTransparentColor = Color.Magenta;
            ShowButton.Name = "ShowButton";
            ShowButton.Size = new Size(56, 22);
            ShowButton.Text = "Show";
            ShowButton.Click += ShowButton_Click;

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(792, 495);
            Controls.Add(toolStrip1);
            Controls.Add(ProcessListView);
            Name = "MainForm";
            Text = "Process Information";
            Load += MainForm_Load;
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
