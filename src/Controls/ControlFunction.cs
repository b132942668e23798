/*
 * Lists each command as a button row. Clicking the button clears that row's data cell and raises
 * FunctionCmdEvent with the command's name and code. SetData fills a row's data cell by Code,
 * while GetData, CompareData, import, export and Reset fall through to the empty base behaviour.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using DTU.Scheme;
using DTU.Language;

namespace DTU.Controls
{
    /// <summary>
    /// 功能按钮
    /// </summary>
    public class ControlFunction : ControlBase
    {
        private System.ComponentModel.IContainer components;
        private DataGridView dataGridViewCmds;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn ColumnData;
        private DataGridViewButtonColumn ColumnFunction;
        /// <summary>
        /// Code to row map; it keeps one row per Code and lets SetDataInvoke reach a row directly.
        /// </summary>
        private Dictionary<string, DataGridViewRow> mRows = new Dictionary<string, DataGridViewRow>();
        
        public ControlFunction(List<CommandItem> cmds, List<ComboBoxGroup> cbbgs)
			: base(cmds, cbbgs)
        {
            InitializeComponent();
            LanguageService.InitiMultiLanguages(this);

            LoadCmds();
        }

        /// <summary>
        /// Keys with no row are ignored, and each value is shown exactly as given in the read-only
        /// data column.
        /// </summary>
        protected override void SetDataInvoke(Dictionary<string, string> data)
        {
            foreach (var d in data)
            {
                if (mRows.ContainsKey(d.Key))
                {
                    mRows[d.Key].Cells[0].Value = d.Value;
                }
            }
        }

        protected override void GetDataInvoke(ref Dictionary<string, string> data)
        {
            base.GetDataInvoke(ref data);
        }

        protected override void CompareDataInvoke(Dictionary<string, string> data)
        {
            base.CompareDataInvoke(data);
        }

        private void LoadCmds()
        {
            foreach (var cmdItem in mCmds)
            {
                if (mRows.ContainsKey(cmdItem.Code) == false)
                {
                    // The data cell starts empty and the button cell shows the command's Name as
                    // its text.
                    dataGridViewCmds.Rows.Add(string.Empty, cmdItem.Name);
                    dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1].Tag = cmdItem;
                    mRows.Add(cmdItem.Code, dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1]);
                }
            }
        }

        /// <summary>
        /// Handles clicks only in the button column (index 1) of a data row. The data cell is
        /// cleared first, so the old result is gone before event handlers run.
        /// </summary>
        private void DataGridViewCmds_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != 1 || e.RowIndex < 0)
                return;

            dataGridViewCmds.Rows[e.RowIndex].Cells[0].Value = string.Empty;

            CommandItem cmdItem = dataGridViewCmds.Rows[e.RowIndex].Tag as CommandItem;
            FunctionCmdClick(cmdItem.Name, cmdItem.Code);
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

        private void InitializeComponent()
        {
            this.dataGridViewCmds = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnData = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFunction = new System.Windows.Forms.DataGridViewButtonColumn();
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
            this.ColumnData,
            this.ColumnFunction});
            this.dataGridViewCmds.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewCmds.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewCmds.Name = "dataGridViewCmds";
            this.dataGridViewCmds.RowHeadersVisible = false;
            this.dataGridViewCmds.RowTemplate.Height = 35;
            this.dataGridViewCmds.Size = new System.Drawing.Size(900, 620);
            this.dataGridViewCmds.TabIndex = 1;
            this.dataGridViewCmds.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewCmds_CellContentClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "Data";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnData
            // 
            this.ColumnData.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnData.HeaderText = "Data";
            this.ColumnData.Name = "ColumnData";
            this.ColumnData.ReadOnly = true;
            this.ColumnData.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnData.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnFunction
            // 
            this.ColumnFunction.HeaderText = "Function";
            this.ColumnFunction.Name = "ColumnFunction";
            this.ColumnFunction.ReadOnly = true;
            this.ColumnFunction.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnFunction.Width = 300;
            // 
            // ControlFunction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridViewCmds);
            this.Name = "ControlFunction";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCmds)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
