/*
 * A DataGridView cell edited with a NumericUpDown held to Minimum..Maximum. Its value is the
 * number's text, so it reads and writes like the text cells beside it.
 */
using System;
using System.Windows.Forms;

namespace DTU.Controls
{
    /// <summary>
    /// Storage and formatting stay those of a text cell; only the editor type and the two limits
    /// are added. A new row's cell is a Clone of the template, so the limits must travel through
    /// Clone.
    /// </summary>
    public class DataGridViewNumericUpDownCell : DataGridViewTextBoxCell
    {
        public decimal Minimum { get; set; }

        /// <summary>
        /// With no setting the limits are 0..100, the same range a new NumericUpDown starts with.
        /// </summary>
        public decimal Maximum { get; set; } = 100;

        public override Type EditType
        {
            get { return typeof(DataGridViewNumericUpDownEditingControl); }
        }

        /// <summary>
        /// The base Clone copies only the DataGridViewCell state, not properties a subclass adds.
        /// Without these two lines a cloned cell would fall back to 0..100.
        /// </summary>
        public override object Clone()
        {
            DataGridViewNumericUpDownCell cell = (DataGridViewNumericUpDownCell)base.Clone();
            cell.Minimum = Minimum;
            cell.Maximum = Maximum;
            return cell;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Mono's text box cell swaps its own text box in as the editor, so its part is left
            // out there; on .NET it shows the editor the grid made from EditType.
            if (Type.GetType("Mono.Runtime") == null)
            { base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle); }
            NumericUpDown editor = (NumericUpDown)DataGridView.EditingControl;
            // The limits are set before Value because NumericUpDown throws when Value is outside
            // Minimum..Maximum.
            editor.Minimum = Minimum;
            editor.Maximum = Maximum;
            decimal value;
            // Text that fails to parse with the current culture, such as null, empty or "abc",
            // starts the editor at Minimum.
            if (!decimal.TryParse((initialFormattedValue ?? string.Empty).ToString(), out value))
            { value = Minimum; }
            // The value is clamped into range. With limits 0..100, "250" shows as 100 and "-5"
            // shows as 0.
            editor.Value = Math.Max(Minimum, Math.Min(Maximum, value));
        }
    }

    public class DataGridViewNumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
    {
        public DataGridView EditingControlDataGridView { get; set; }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        /// <summary>
        /// The grid commits the decimal's text, for example "12.5", so the cell stores a string. A
        /// set goes through Text, which NumericUpDown parses when it validates.
        /// </summary>
        public object EditingControlFormattedValue
        {
            get { return Value.ToString(); }
            set { Text = (value ?? string.Empty).ToString(); }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
        }

        /// <summary>
        /// Arrow, Home and End keys stay in the editor, so they step the number or move the caret
        /// instead of moving the current cell. Any other key goes to the grid only when the grid
        /// asks for it.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        /// <summary>
        /// Every change marks the edit dirty and tells the grid, so the number is committed when
        /// the cell is left. The null check covers changes made while no grid hosts the control.
        /// </summary>
        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            EditingControlValueChanged = true;
            EditingControlDataGridView?.NotifyCurrentCellDirty(true);
        }
    }
}
