/*
 * Shows one grid row per distinct command code, with a name, a data cell whose editor is chosen by
 * the command's format, and a remark, and moves values between those rows and code-to-value
 * dictionaries. Each data cell keeps the last set or confirmed value in Tag and the user's value
 * in Value. The cell is tinted MistyRose while the two agree and red once they differ, and only
 * differing cells are returned for writing. The server subclass treats the first command as a
 * server-count selector and swaps the rows below it, so the dictionary methods only see the rows
 * currently in the grid.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using DTU.Scheme;
using DTU.Language;
using DTU.Common;

namespace DTU.Controls
{
    /// <summary>
    /// 泛用读写命令窗口,根据读写命令方案生成相关命令窗口。
    /// </summary>
    public partial class ControlGeneralRW : ControlBase
    {
        /// <summary>
        /// Maps each command code to its row. LoadCmds uses it to skip repeated codes, so only the
        /// first command with a code gets a row, and the server subclass finds rows by code through
        /// it.
        /// </summary>
        protected Dictionary<string, DataGridViewRow> mRows = new Dictionary<string, DataGridViewRow>();

        public ControlGeneralRW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ControlGeneralRW构造函数。
        /// </summary>
        /// <param name="cmds">CommandItem列表。</param>
        /// <param name="cbbgs">ComboBoxGroup列表。</param>
        public ControlGeneralRW(List<CommandItem> cmds, List<ComboBoxGroup> cbbgs)
            : base(cmds, cbbgs)
        {
            InitializeComponent();
            LanguageService.InitiMultiLanguages(this);
            // Rows exist once this returns, so a subclass constructor body can look them up in
            // mRows.
            LoadCmds();
        }

        /// <summary>
        /// Writes values into the rows whose codes appear in data. Tag is set before Value so the
        /// change handler sees them equal, and the explicit tint also covers a value that did not
        /// change. Rows not in data, or not currently in the grid, are left alone.
        /// </summary>
        protected override void SetDataInvoke(Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                CommandItem item = dataGridViewCmds.Rows[i].Tag as CommandItem;
                if (data.ContainsKey(item.Code))
                {
                    if (dataGridViewCmds.Rows[i].Cells[1] is DataGridViewComboBoxCell)
                    {
                        DataGridViewComboBoxCell cbb = dataGridViewCmds.Rows[i].Cells[1] as DataGridViewComboBoxCell;
                        // A combo value is matched case-insensitively and stored in the item's own
                        // casing, e.g. "on" becomes "ON" when the list holds "ON". With no match
                        // the cell keeps its old value and color.
                        string val = data[item.Code].ToUpper();
                        string matched = string.Empty;
                        for (int j = 0; j < cbb.Items.Count; j++)
                        {
                            if (cbb.Items[j].ToString().ToUpper() == val)
                            {
                                matched = cbb.Items[j].ToString();
                                break;
                            }
                        }
                        if (!string.IsNullOrEmpty(matched))
                        {
                            dataGridViewCmds.Rows[i].Cells[1].Tag = matched;
                            dataGridViewCmds.Rows[i].Cells[1].Value = matched;
                            dataGridViewCmds.Rows[i].Cells[1].Style.BackColor = Color.MistyRose;
                        }
                    }
                    else
                    {
                        dataGridViewCmds.Rows[i].Cells[1].Tag = data[item.Code];
                        dataGridViewCmds.Rows[i].Cells[1].Value = data[item.Code];
                        dataGridViewCmds.Rows[i].Cells[1].Style.BackColor = Color.MistyRose;
                    }
                }
            }
        }

        /// <summary>
        /// Returns only rows whose Value differs from Tag, compared exactly with null as empty, so
        /// data holds just the edits keyed by code. data.Add throws if data already holds one of
        /// those codes.
        /// </summary>
        protected override void GetDataInvoke(ref Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                string tag = (dataGridViewCmds.Rows[i].Cells[1].Tag ?? String.Empty).ToString();
                string val = (dataGridViewCmds.Rows[i].Cells[1].Value ?? String.Empty).ToString();
                if (tag != val)
                {
                    CommandItem item = dataGridViewCmds.Rows[i].Tag as CommandItem;
                    data.Add(item.Code, val);
                }
            }
        }

        /// <summary>
        /// A cell is confirmed only when data holds exactly the shown value: Tag takes it and the
        /// tint is set here, since changing Tag alone does not raise CellValueChanged. A mismatch
        /// changes nothing, so a red cell stays red.
        /// </summary>
        protected override void CompareDataInvoke(Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                CommandItem item = dataGridViewCmds.Rows[i].Tag as CommandItem;
                if (data.ContainsKey(item.Code))
                {
                    string val = (dataGridViewCmds.Rows[i].Cells[1].Value ?? String.Empty).ToString();
                    if (val == data[item.Code])
                    {
                        dataGridViewCmds.Rows[i].Cells[1].Tag = data[item.Code];
                        dataGridViewCmds.Rows[i].Cells[1].Style.BackColor = Color.MistyRose;
                    }
                }
            }
        }

        /// <summary>
        /// Sets only Value and leaves Tag, so an imported value that differs turns red through the
        /// change handler and is later returned by GetDataInvoke.
        /// </summary>
        protected override void ImportParametersInvoke(Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                CommandItem item = dataGridViewCmds.Rows[i].Tag as CommandItem;
                if (data.ContainsKey(item.Code))
                {
                    dataGridViewCmds.Rows[i].Cells[1].Value = data[item.Code];
                }
            }
        }

        /// <summary>
        /// Exports every row now in the grid, changed or not, with null as an empty string. A code
        /// already in data makes Add throw.
        /// </summary>
        protected override void ExportParametersInvoke(ref Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                CommandItem item = dataGridViewCmds.Rows[i].Tag as CommandItem;
                data.Add(item.Code, (dataGridViewCmds.Rows[i].Cells[1].Value ?? String.Empty).ToString());
            }
        }

        /// <summary>
        /// Builds rows in mCmds order. Format "1" is a text box limited by ValueLimit, "2" a
        /// drop-down filled from the combo group named by ValueLimit, and "3" a numeric cell
        /// bounded by ValueLimit as "min,max". Any other format gets a plain text box.
        /// </summary>
        private void LoadCmds()
        {
            foreach (CommandItem item in mCmds)
            {
                if (!mRows.ContainsKey(item.Code))
                {
                    DataGridViewCell dataCell = new DataGridViewTextBoxCell { Value = String.Empty };
                    if (item.EditorFormat == "1")
                    {
                        int limit = -1;
                        // ValueLimit "20" limits input to 20 characters. A non-number or a
                        // negative value keeps the default limit.
                        if (int.TryParse(item.ValueLimit, out limit) && limit > -1)
                        {
                            (dataCell as DataGridViewTextBoxCell).MaxInputLength = limit;
                        }
                    }
                    else if (item.EditorFormat == "2")
                    {
                        DataGridViewComboBoxCell dgvCbb = new DataGridViewComboBoxCell();
                        dgvCbb.Items.AddRange(GetComboBoxItems(item.ValueLimit));
                        dgvCbb.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                        dgvCbb.FlatStyle = FlatStyle.Popup;
                        dataCell = dgvCbb;
                    }
                    else if (item.EditorFormat == "3")
                    {
                        string[] limits = item.ValueLimit.Split(',');
                        DataGridViewNumericUpDownCell dgvNud = new DataGridViewNumericUpDownCell();
                        // "0,100" gives Minimum 0 and Maximum 100. Any other part count keeps the
                        // cell's own bounds, and a non-integer part makes int.Parse throw.
                        if (limits.Length == 2)
                        {
                            dgvNud.Minimum = int.Parse(limits[0]);
                            dgvNud.Maximum = int.Parse(limits[1]);
                        }
                        dataCell = dgvNud;
                    }
                    // The row gets its cells before it joins the grid: Mono's cell indexer inserts a
                    // cell instead of replacing one.
                    DataGridViewRow row = (DataGridViewRow)dataGridViewCmds.RowTemplate.Clone();
                    // Cell order follows the columns, so every other method reaches the data cell
                    // as Cells[1].
                    row.Cells.AddRange(new DataGridViewTextBoxCell { Value = item.Name }, dataCell, new DataGridViewTextBoxCell { Value = item.Remark });
                    dataGridViewCmds.Rows.Add(row);
                    dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1].Cells[1].Style.BackColor = Color.MistyRose;

                    // The new row is the last one, hence RowCount - 1. Its Tag carries the
                    // CommandItem that the dictionary methods read to get the row's code.
                    dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1].Tag = item;
                    mRows.Add(item.Code, dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1]);
                }
            }
        }

        /// <summary>
        /// Returns the items of the first group whose GroupName equals name, or an empty array when
        /// none does.
        /// </summary>
        private string[] GetComboBoxItems(string name)
        {
            List<string> items = new List<string>();
            for (int i = 0; i < mComboBoxScheme.Count; i++)
            {
                if (mComboBoxScheme[i].GroupName == name)
                {
                    items = mComboBoxScheme[i].ComboBoxItems;
                    break;
                }
            }
            return items.ToArray();
        }

        /// <summary>
        /// Compares Value with Tag after upper-casing both, so a change of letter case alone stays
        /// MistyRose. Other columns and header events (row -1) are ignored. The server subclass
        /// runs this first.
        /// </summary>
        protected virtual void DataGridViewCmds_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != 1 || e.RowIndex < 0)
            {
                return;
            }
            string tag = (dataGridViewCmds.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag ?? String.Empty).ToString().ToUpper();
            string val = (dataGridViewCmds.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? String.Empty).ToString().ToUpper();
            dataGridViewCmds.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = tag == val ? Color.MistyRose : Color.Red;
        }

        protected virtual void dataGridViewCmds_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {

        }
    }

    /// <summary>
    /// 服务器配置窗口,根据读写命令方案和自定义规则,生成命令窗口。
    /// </summary>
    public class ControlGeneralRWForServer : ControlGeneralRW
    {
        /// <summary>
        /// Rows shown under the selector when the count is 1: those of commands 1 to 4.
        /// </summary>
        private List<DataGridViewRow> mSrvNoOneGroup = new List<DataGridViewRow>();
        /// <summary>
        /// Rows of commands 5 onward, two per server. A count of n shows the first 2n.
        /// </summary>
        private List<DataGridViewRow> mSrvNoOtherGroup = new List<DataGridViewRow>();
        /// <summary>
        /// Row of the first command, whose data cell is the server-count selector. It is never
        /// removed from the grid.
        /// </summary>
        private DataGridViewRow mSrvNoRow = null;
        /// <summary>
        /// Editing control currently hooked to comboBox_SelectedIndexChanged, or null.
        /// </summary>
        private ComboBox mComboBox;
        private int mSrvNo;
        private System.ComponentModel.IContainer components;

        public ControlGeneralRWForServer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ControlGeneralRWForServer构造函数。
        /// </summary>
        /// <param name="cmds">CommandItem列表。</param>
        /// <param name="cbbgs">ComboBoxGroup列表。</param>
        public ControlGeneralRWForServer(List<CommandItem> cmds, List<ComboBoxGroup> cbbgs)
            : base(cmds, cbbgs)
        {
            InitializeComponent();
            // Runs after the base constructor has loaded the rows, which LoadRule finds through
            // mRows.
            LoadRule();
        }

        /// <summary>
        /// 装载自定义规则。
        /// </summary>
        private void LoadRule()
        {
            // Any exception, such as a selector that is not a combo cell or a missing code, is
            // swallowed and leaves the groups as filled so far.
            try
            {
                mSrvNoRow = mRows[mCmds[0].Code];
                int comboCount = (mSrvNoRow.Cells[1] as DataGridViewComboBoxCell).Items.Count;
                // One combo item requires exactly 5 commands, and n items require 5 + 2n. For
                // example, 3 items need 11: the selector, four single-server rows and six others.
                // On a mismatch both groups stay empty.
                if ((comboCount == 1 && mCmds.Count != 5) || (comboCount > 1 && mCmds.Count != 5 + comboCount * 2))
                {
                    return;
                }
                mSrvNoOneGroup.Add(mRows[mCmds[1].Code]);
                mSrvNoOneGroup.Add(mRows[mCmds[2].Code]);
                mSrvNoOneGroup.Add(mRows[mCmds[3].Code]);
                mSrvNoOneGroup.Add(mRows[mCmds[4].Code]);
                for (int i = 5; i < mCmds.Count; i++)
                {
                    mSrvNoOtherGroup.Add(mRows[mCmds[i].Code]);
                }
            }
            catch { }
        }

        /// <summary>
        /// After the base tint, a committed integer in the selector cell (row 0, column 1) rebuilds
        /// the rows below it.
        /// </summary>
        protected override void DataGridViewCmds_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            base.DataGridViewCmds_CellValueChanged(sender, e);
            if (e.RowIndex != 0 || e.ColumnIndex != 1)
            {
                return;
            }
            int srvNo;
            if (int.TryParse((mSrvNoRow.Cells[1].Value ?? string.Empty).ToString(), out srvNo))
            {
                RefreshServer(srvNo);
            }
        }

        /// <summary>
        /// Hooks the selector's editing combo box so the rows follow a choice as soon as it is
        /// picked, before the cell commits.
        /// </summary>
        protected override void dataGridViewCmds_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            int rowIndex = dataGridViewCmds.CurrentCell.RowIndex;
            int cellIndex = dataGridViewCmds.CurrentCell.ColumnIndex;
            if (cellIndex != 1 || rowIndex != 0)
            {
                // The grid shares one combo box among its cells, so another cell's editor must
                // not keep the server count's handler.
                if (mComboBox != null)
                {
                    mComboBox.SelectedIndexChanged -= new EventHandler(comboBox_SelectedIndexChanged);
                    mComboBox = null;
                }
                return;
            }
            // Subscribes only for a new editing control, so reusing the same one does not add a
            // second handler.
            if (dataGridViewCmds.Rows[rowIndex].Cells[cellIndex] is DataGridViewComboBoxCell && mComboBox != e.Control)
            {
                if (mComboBox != null)
                {
                    mComboBox.SelectedIndexChanged -= new EventHandler(comboBox_SelectedIndexChanged);
                }
                mComboBox = e.Control as ComboBox;
                mComboBox.BackColor = Color.MistyRose;
                mComboBox.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
            }
        }

        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int srvNo;
            // Non-integer text and a count equal to the one shown are ignored, so picking the same
            // count again rebuilds nothing.
            if (!int.TryParse(mComboBox.Text, out srvNo) || srvNo == mSrvNo)
            {
                return;
            }
            RefreshServer(srvNo);
        }

        /// <summary>
        /// Keeps only the selector row, then adds the four single-server rows for 1 or the first
        /// srvNo * 2 other rows, e.g. six rows for 3. srvNo * 2 must not exceed that group's size.
        /// Removed rows stay in the lists for the next switch, but hidden rows are neither read nor
        /// written by the dictionary methods.
        /// </summary>
        private void RefreshServer(int srvNo)
        {
            while (dataGridViewCmds.RowCount > 1)
            {
                dataGridViewCmds.Rows.RemoveAt(dataGridViewCmds.RowCount - 1);
            }
            if (srvNo == 1)
            {
                dataGridViewCmds.Rows.AddRange(mSrvNoOneGroup.ToArray());
            }
            else
            {
                dataGridViewCmds.Rows.AddRange(mSrvNoOtherGroup.GetRange(0, srvNo * 2).ToArray());
            }
            mSrvNo = srvNo;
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
        /// Creates only this class's container. The grid comes from the base InitializeComponent,
        /// which the base constructor has already run.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
