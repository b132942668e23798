/*
 * Shows one editable grid row per command and tracks, cell by cell, how the user's edits differ
 * from the values last read from or confirmed by the device. Each setting cell holds two values:
 * Tag is the last known device value and Value is what is shown and edited. A cell is painted
 * MistyRose when the two match and Red when they differ. SetDataInvoke and CompareDataInvoke
 * update Tag, GetDataInvoke reports only changed rows, and import and export move Value only. A
 * row's settings travel as one comma-joined string keyed by the Code of the CommandItem stored in
 * the row's Tag.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using static DTU.Common.Helper;
using DTU.Language;
using DTU.Scheme;

namespace DTU.Controls
{
    /// <summary>
    /// 自动查询
    /// </summary>
    public class ControlAutoQuery : ControlBase
    {
        private System.ComponentModel.IContainer components;
        private DataGridView dataGridViewCmds;
        private DataGridViewTextBoxColumn ColumnNo;
        private DataGridViewComboBoxColumn ColumnEnabled;
        private DataGridViewTextBoxColumn ColumnSendPollingData;
        private DataGridViewComboBoxColumn ColumnDataProtocol;
        private DataGridViewTextBoxColumn ColumnPollingInterval;
        private DataGridViewTextBoxColumn ColumnReportingTime;
        private DataGridViewComboBoxColumn ColumnReportEnabled;
        /// <summary>
        /// Code to row map; LoadCmds uses it to skip any later command whose Code already has a
        /// row, so each Code appears once.
        /// </summary>
        private Dictionary<string, DataGridViewRow> mRows = new Dictionary<string, DataGridViewRow>();

        public ControlAutoQuery(List<CommandItem> cmds, List<ComboBoxGroup> cbbgs)
			: base(cmds, cbbgs)
        {
            InitializeComponent();
            LanguageService.InitiMultiLanguages(this);

            InitiComboBox();

            LoadCmds();
        }

        /// <summary>
        /// Loads device values into every row whose Code is in data. The value is split on commas
        /// and used only when it gives exactly one part per setting column, which is six because
        /// column 0 is the number; for example "a,b,c,d,e,f" fills columns 1 to 6. A value with any
        /// other part count leaves the row untouched.
        /// </summary>
        protected override void SetDataInvoke(Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                var cmdItem = dataGridViewCmds.Rows[i].Tag as CommandItem;
                if (data.ContainsKey(cmdItem.Code))
                {
                    string[] cellValues = data[cmdItem.Code].Split(',');
                    if (cellValues.Length == dataGridViewCmds.ColumnCount - 1)
                    {
                        for (int j = 1; j < dataGridViewCmds.ColumnCount; j++)
                        {
                            dataGridViewCmds.Rows[i].Cells[j].Value = cellValues[j - 1];
                            dataGridViewCmds.Rows[i].Cells[j].Tag = cellValues[j - 1];
                            // Writing Value first raises CellValueChanged, which compares against
                            // the old Tag and may paint Red, so the colour is set back explicitly
                            // once Tag matches.
                            dataGridViewCmds.Rows[i].Cells[j].Style.BackColor = Color.MistyRose;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects pending edits by joining Value across columns 1 to 6 and adding a row only if
        /// at least one cell's Value differs from its Tag as text. An untouched grid therefore
        /// yields an empty dictionary.
        /// </summary>
        protected override void GetDataInvoke(ref Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                string content = string.Empty;
                bool hasDif = false;
                for (int j = 1; j < dataGridViewCmds.ColumnCount; j++)
                {
                    string oldValue = (dataGridViewCmds.Rows[i].Cells[j].Tag ?? string.Empty).ToString();
                    string newValue = (dataGridViewCmds.Rows[i].Cells[j].Value ?? string.Empty).ToString();
                    if (oldValue != newValue)
                        hasDif = true;
                    // A null cell counts as empty, so a row with an empty second column joins as
                    // "1,,MODBUSRTU,10,20,0".
                    content += j == 1 ? newValue : string.Format(",{0}", newValue);
                }

                if (hasDif)
                {
                    var cmdItem = dataGridViewCmds.Rows[i].Tag as CommandItem;
                    data.Add(cmdItem.Code, content);
                }
            }
        }

        /// <summary>
        /// Confirms a readback: each cell whose Value equals the matching part takes it as its new
        /// Tag and turns MistyRose, so it stops counting as changed. Cells that differ keep their
        /// old Tag and colour, and Value is never overwritten.
        /// </summary>
        protected override void CompareDataInvoke(Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                var cmdItem = dataGridViewCmds.Rows[i].Tag as CommandItem;
                if (data.ContainsKey(cmdItem.Code))
                {
                    string[] cellValues = data[cmdItem.Code].Split(',');
                    if (cellValues.Length == dataGridViewCmds.ColumnCount - 1)
                    {
                        for (int j = 1; j < dataGridViewCmds.ColumnCount; j++)
                        {
                            string newValue = (dataGridViewCmds.Rows[i].Cells[j].Value ?? string.Empty).ToString();
                            if (newValue == cellValues[j - 1])
                            {
                                dataGridViewCmds.Rows[i].Cells[j].Tag = cellValues[j - 1];
                                dataGridViewCmds.Rows[i].Cells[j].Style.BackColor = Color.MistyRose;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes Value only and keeps Tag as the device value, so CellValueChanged paints each
        /// differing cell Red and GetData later reports that row. The six-part rule of
        /// SetDataInvoke applies here as well.
        /// </summary>
        protected override void ImportParametersInvoke(Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                var cmdItem = dataGridViewCmds.Rows[i].Tag as CommandItem;
                if (data.ContainsKey(cmdItem.Code))
                {
                    string[] cellValues = data[cmdItem.Code].Split(',');
                    if (cellValues.Length == dataGridViewCmds.ColumnCount - 1)
                    {
                        for (int j = 1; j < dataGridViewCmds.ColumnCount; j++)
                        {
                            dataGridViewCmds.Rows[i].Cells[j].Value = cellValues[j - 1];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports every row, changed or not, in the same comma-joined form that
        /// ImportParametersInvoke reads back.
        /// </summary>
        protected override void ExportParametersInvoke(ref Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                string content = string.Empty;
                for (int j = 1; j < dataGridViewCmds.ColumnCount; j++)
                {
                    string newValue = (dataGridViewCmds.Rows[i].Cells[j].Value ?? string.Empty).ToString();
                    content += j == 1 ? newValue : string.Format(",{0}", newValue);
                }

                var cmdItem = dataGridViewCmds.Rows[i].Tag as CommandItem;
                data.Add(cmdItem.Code, content);
            }
        }

        /// <summary>
        /// Before Add, RowCount equals the number of existing rows, so the number cell gets 1, 2, 3
        /// and so on. The new row is then at RowCount - 1.
        /// </summary>
        private void LoadCmds()
        {
            foreach (var cmdItem in mCmds)
            {
                if (mRows.ContainsKey(cmdItem.Code) == false)
                {
                    dataGridViewCmds.Rows.Add(new object[] { dataGridViewCmds.RowCount + 1 });
                    dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1].Tag = cmdItem;
                    // New rows start MistyRose because Tag and Value are both null and so match.
                    // The number cell is set back to White.
                    dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1].DefaultCellStyle.BackColor = Color.MistyRose;
                    dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1].Cells[0].Style.BackColor = Color.White;
                    mRows.Add(cmdItem.Code, dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1]);
                }
            }
        }

        /// <summary>
        /// A value placed in one of these combo cells that is not in its list makes the grid raise
        /// DataError when the cell is formatted.
        /// </summary>
        private void InitiComboBox()
        {
            ColumnEnabled.Items.AddRange(new object[] { "0", "1" });
            ColumnDataProtocol.Items.AddRange(new object[] { "MODBUSRTU", "OTHER" });
            ColumnReportEnabled.Items.AddRange(new object[] { "0", "1" });
        }

        /// <summary>
        /// Fires for changes made by code as well as by the user. The handler skips the number
        /// column and the header row (index -1).
        /// </summary>
        private void DataGridViewCmds_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 1 || e.RowIndex < 0)
                return;

            string oldValue = (dataGridViewCmds.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag ?? string.Empty).ToString();
            string newValue = (dataGridViewCmds.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? string.Empty).ToString();
            if (oldValue == newValue)
                dataGridViewCmds.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.MistyRose;
            else
                dataGridViewCmds.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.Red;
        }

        #region 自动生成代码

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column order No., Enabled, Send Polling Data, Data Protocol, Polling Interval, Reporting
        /// Time, Reporting Enabled is what every index loop in this class relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridViewCmds = new System.Windows.Forms.DataGridView();
            this.ColumnNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEnabled = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnSendPollingData = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDataProtocol = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnPollingInterval = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnReportingTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnReportEnabled = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCmds)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewCmds
            // 
            this.dataGridViewCmds.AllowUserToAddRows = false;
            this.dataGridViewCmds.AllowUserToDeleteRows = false;
            this.dataGridViewCmds.AllowUserToResizeColumns = false;
            this.dataGridViewCmds.AllowUserToResizeRows = false;
            this.dataGridViewCmds.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewCmds.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewCmds.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCmds.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnNo,
            this.ColumnEnabled,
            this.ColumnSendPollingData,
            this.ColumnDataProtocol,
            this.ColumnPollingInterval,
            this.ColumnReportingTime,
            this.ColumnReportEnabled});
            this.dataGridViewCmds.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewCmds.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewCmds.Name = "dataGridViewCmds";
            this.dataGridViewCmds.RowHeadersVisible = false;
            this.dataGridViewCmds.RowTemplate.Height = 23;
            this.dataGridViewCmds.Size = new System.Drawing.Size(900, 620);
            this.dataGridViewCmds.TabIndex = 2;
            this.dataGridViewCmds.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewCmds_CellValueChanged);
            // 
            // ColumnNo
            // 
            this.ColumnNo.HeaderText = "No.";
            this.ColumnNo.Name = "ColumnNo";
            this.ColumnNo.ReadOnly = true;
            this.ColumnNo.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnNo.Width = 60;
            // 
            // ColumnEnabled
            // 
            this.ColumnEnabled.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.ColumnEnabled.HeaderText = "Enabled";
            this.ColumnEnabled.Name = "ColumnEnabled";
            this.ColumnEnabled.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnEnabled.Width = 80;
            // 
            // ColumnSendPollingData
            // 
            this.ColumnSendPollingData.HeaderText = "Send Polling Data";
            this.ColumnSendPollingData.Name = "ColumnSendPollingData";
            this.ColumnSendPollingData.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnSendPollingData.Width = 350;
            // 
            // ColumnDataProtocol
            // 
            this.ColumnDataProtocol.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.ColumnDataProtocol.HeaderText = "Data Protocol";
            this.ColumnDataProtocol.Name = "ColumnDataProtocol";
            this.ColumnDataProtocol.Width = 150;
            // 
            // ColumnPollingInterval
            // 
            this.ColumnPollingInterval.HeaderText = "Polling Interval";
            this.ColumnPollingInterval.Name = "ColumnPollingInterval";
            this.ColumnPollingInterval.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnPollingInterval.Width = 150;
            // 
            // ColumnReportingTime
            // 
            this.ColumnReportingTime.HeaderText = "Reporting Time";
            this.ColumnReportingTime.Name = "ColumnReportingTime";
            this.ColumnReportingTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnReportingTime.Width = 200;
            // 
            // ColumnReportEnabled
            // 
            this.ColumnReportEnabled.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.ColumnReportEnabled.HeaderText = "Reporting Enabled";
            this.ColumnReportEnabled.Name = "ColumnReportEnabled";
            this.ColumnReportEnabled.Width = 180;
            // 
            // ControlAutoQuery
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridViewCmds);
            this.Name = "ControlAutoQuery";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCmds)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
