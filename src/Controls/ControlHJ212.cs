/*
 * Edits one grid row per distinct command code, and each row holds nine fields that travel as one
 * comma-joined string keyed by the code. Each field cell keeps the last set or confirmed value in
 * Tag and is tinted MistyRose while Value matches it, red otherwise. Only rows with a differing
 * field are returned for writing. Incoming strings that do not split into one part per field
 * column are ignored.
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
    public partial class ControlHJ212 : ControlBase
    {
        /// <summary>
        /// Used only to skip repeated codes, so the first command with a code gets the row.
        /// </summary>
        private Dictionary<string, DataGridViewRow> mRows = new Dictionary<string, DataGridViewRow>();
        /// <summary>
        /// ControlHJ212构造函数。
        /// </summary>
        /// <param name="cmds">CommandItem列表。</param>
        /// <param name="cbbgs">ComboBoxGroup列表。</param>
        public ControlHJ212(List<CommandItem> cmds, List<ComboBoxGroup> cbbgs)
            : base(cmds, cbbgs)
        {
            InitializeComponent();
            LanguageService.InitiMultiLanguages(this);
            // Fills the combo columns before any row exists, so every row's combo cells offer
            // these items.
            InitiComboBox();
            LoadCmds();
        }

        /// <summary>
        /// Writes part j - 1 into column j as both Value and Tag when the split yields one part per
        /// field column. The explicit MistyRose settles the color, since Value is set before Tag
        /// and the change handler may briefly mark it red.
        /// </summary>
        protected override void SetDataInvoke(Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                CommandItem item = dataGridViewCmds.Rows[i].Tag as CommandItem;
                if (data.ContainsKey(item.Code))
                {
                    string[] strs = data[item.Code].Split(',');
                    if (strs.Length == dataGridViewCmds.ColumnCount - 1)
                    {
                        for (int j = 1; j < dataGridViewCmds.ColumnCount; j++)
                        {
                            dataGridViewCmds.Rows[i].Cells[j].Value = strs[j - 1];
                            dataGridViewCmds.Rows[i].Cells[j].Tag = strs[j - 1];
                            dataGridViewCmds.Rows[i].Cells[j].Style.BackColor = Color.MistyRose;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins all fields in column order, e.g. "1,F1,60,0.1,1,3,100,2,F32ABCD". The whole string
        /// is added when any single field differs from its Tag, so unchanged fields are sent along
        /// with edited ones.
        /// </summary>
        protected override void GetDataInvoke(ref Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                string strVal = String.Empty;
                bool flag = false;
                for (int j = 1; j < dataGridViewCmds.ColumnCount; j++)
                {
                    string tag = (dataGridViewCmds.Rows[i].Cells[j].Tag ?? String.Empty).ToString();
                    string val = (dataGridViewCmds.Rows[i].Cells[j].Value ?? String.Empty).ToString();
                    if (tag != val)
                    {
                        flag = true;
                    }
                    strVal += j == 1 ? val : String.Format(",{0}", val);
                }
                if (flag)
                {
                    CommandItem item = dataGridViewCmds.Rows[i].Tag as CommandItem;
                    data.Add(item.Code, strVal);
                }
            }
        }

        /// <summary>
        /// Confirms field by field. A field whose shown value equals its part takes it as Tag and
        /// turns MistyRose, while the row's other fields keep their state.
        /// </summary>
        protected override void CompareDataInvoke(Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                CommandItem item = dataGridViewCmds.Rows[i].Tag as CommandItem;
                if (data.ContainsKey(item.Code))
                {
                    string[] strs = data[item.Code].Split(',');
                    if (strs.Length == dataGridViewCmds.ColumnCount - 1)
                    {
                        for (int j = 1; j < dataGridViewCmds.ColumnCount; j++)
                        {
                            if ((dataGridViewCmds.Rows[i].Cells[j].Value ?? String.Empty).ToString() == strs[j - 1])
                            {
                                dataGridViewCmds.Rows[i].Cells[j].Tag = strs[j - 1];
                                dataGridViewCmds.Rows[i].Cells[j].Style.BackColor = Color.MistyRose;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets only Value, so fields that differ from Tag turn red through the change handler. A
        /// wrong part count leaves the row untouched.
        /// </summary>
        protected override void ImportParametersInvoke(Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                CommandItem item = dataGridViewCmds.Rows[i].Tag as CommandItem;
                if (data.ContainsKey(item.Code))
                {
                    string[] strs = data[item.Code].Split(',');
                    if (strs.Length == dataGridViewCmds.ColumnCount - 1)
                    {
                        for (int j = 1; j < dataGridViewCmds.ColumnCount; j++)
                        {
                            dataGridViewCmds.Rows[i].Cells[j].Value = strs[j - 1];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports every row, changed or not, in the same joined form. data.Add throws if a code is
        /// already present.
        /// </summary>
        protected override void ExportParametersInvoke(ref Dictionary<string, string> data)
        {
            for (int i = 0; i < dataGridViewCmds.RowCount; i++)
            {
                string strVal = String.Empty;
                for (int j = 1; j < dataGridViewCmds.ColumnCount; j++)
                {
                    string val = (dataGridViewCmds.Rows[i].Cells[j].Value ?? String.Empty).ToString();
                    strVal += j == 1 ? val : String.Format(",{0}", val);
                }
                CommandItem item = dataGridViewCmds.Rows[i].Tag as CommandItem;
                data.Add(item.Code, strVal);
            }
        }

        /// <summary>
        /// The row number is RowCount + 1 taken before the add, giving 1, 2, 3 and so on. The
        /// number cell is white because it is never compared, and the field cells start MistyRose.
        /// </summary>
        private void LoadCmds()
        {
            foreach (CommandItem item in mCmds)
            {
                if (!mRows.ContainsKey(item.Code))
                {
                    dataGridViewCmds.Rows.Add(new object[] { dataGridViewCmds.RowCount + 1 });
                    dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1].Tag = item;
                    dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1].DefaultCellStyle.BackColor = Color.MistyRose;
                    dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1].Cells[0].Style.BackColor = Color.White;
                    mRows.Add(item.Code, dataGridViewCmds.Rows[dataGridViewCmds.RowCount - 1]);
                }
            }
        }

        /// <summary>
        /// These lists fix the choices of the Enabled, Acquisition Scaler and Data Structure
        /// columns.
        /// </summary>
        private void InitiComboBox()
        {
            ColumnEnabled.Items.AddRange(new object[] { "0", "1" });
            ColumnAcquisitionScaler.Items.AddRange(new object[] { "0.001", "0.01", "0.1", "1", "10", "100", "1000" });
            ColumnDataStructure.Items.AddRange(new object[] 
            { 
                "DINT", "DFLOAT", 
                "U16BA", "U16AB", "S16BA", "S16AB",
                "U32DCBA", "U32CDAB", "U32BADC", "U32ABCD",
                "S32DCBA", "S32CDAB", "S32BADC", "S32ABCD",
                "F32DCBA", "F32CDAB", "F32BADC", "F32ABCD"
            });
        }

        /// <summary>
        /// Unlike the general control, this compares Value and Tag exactly, so a change of letter
        /// case alone turns the cell red. The number column and header events are skipped.
        /// </summary>
        private void DataGridViewCmds_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 1 || e.RowIndex < 0)
            {
                return;
            }
            string tag = (dataGridViewCmds.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag ?? String.Empty).ToString();
            string val = (dataGridViewCmds.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? String.Empty).ToString();
            dataGridViewCmds.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = tag == val ? Color.MistyRose : Color.Red;
        }
    }
}
