/*
 * A dialog for serial line settings. The constructor fills the lists with the ports found now,
 * common baud rates, 5 to 8 data bits, every Parity value and three stop-bit choices. The caller
 * sets the choices through the properties before showing the dialog and reads them back after.
 * Reading a list property with nothing selected throws, so each one must be set first.
 */
using DTU.Language;
using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace DTU
{
    /// <summary>
    /// 串口设置窗口
    /// </summary>
    public class FormPort : Form
    {
        public FormPort()
        {
            InitializeComponent();
            LanguageService.InitiMultiLanguages(this);
            comboBoxPortName.Items.AddRange(SerialPort.GetPortNames());
            comboBoxBaudRate.Items.AddRange(new object[] { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 });
            comboBoxDataBits.Items.AddRange(new object[] { 5, 6, 7, 8 });
            foreach (Parity parity in Enum.GetValues(typeof(Parity)))
            { comboBoxParity.Items.Add(parity); }
            // StopBits.None is left out of the list.
            comboBoxStopBits.Items.AddRange(new object[] { StopBits.One, StopBits.OnePointFive, StopBits.Two });
        }

        public string PortName
        {
            get { return comboBoxPortName.Text; }
            // The port name is free text, so a name not found at start-up can still be typed.
            set { comboBoxPortName.Text = value; }
        }

        public int PortBaudRate
        {
            get { return (int)comboBoxBaudRate.SelectedItem; }
            set { SelectItem(comboBoxBaudRate, value); }
        }

        public int PortDataBits
        {
            get { return (int)comboBoxDataBits.SelectedItem; }
            set { SelectItem(comboBoxDataBits, value); }
        }

        public StopBits PortStopBits
        {
            get { return (StopBits)comboBoxStopBits.SelectedItem; }
            set { SelectItem(comboBoxStopBits, value); }
        }

        public Parity PortParity
        {
            get { return (Parity)comboBoxParity.SelectedItem; }
            set { SelectItem(comboBoxParity, value); }
        }

        /// <summary>
        /// 接收超时(ms)
        /// </summary>
        public int OverTime
        {
            get { return (int)numericUpDownOverTime.Value; }
            // Values outside the 100..600000 range set in InitializeComponent, for example 50,
            // throw ArgumentOutOfRangeException.
            set { numericUpDownOverTime.Value = value; }
        }

        /// <summary>
        /// A value that is not listed is added, so a saved rate such as 250000 still shows.
        /// Contains and SelectedItem compare with Equals, so a boxed 9600 matches the listed int
        /// 9600. A value of another type, such as a long, would be added as a separate item.
        /// </summary>
        private static void SelectItem(ComboBox comboBox, object value)
        {
            if (!comboBox.Items.Contains(value))
            { comboBox.Items.Add(value); }
            comboBox.SelectedItem = value;
        }

        private Label labelPortName;
        private Label labelBaudRate;
        private Label labelDataBits;
        private Label labelParity;
        private Label labelStopBits;
        private Label labelOverTime;
        private ComboBox comboBoxPortName;
        private ComboBox comboBoxBaudRate;
        private ComboBox comboBoxDataBits;
        private ComboBox comboBoxParity;
        private ComboBox comboBoxStopBits;
        private NumericUpDown numericUpDownOverTime;
        private Button buttonOK;
        private Button buttonCancel;

        private void InitializeComponent()
        {
            labelPortName = new Label();
            labelBaudRate = new Label();
            labelDataBits = new Label();
            labelParity = new Label();
            labelStopBits = new Label();
            labelOverTime = new Label();
            comboBoxPortName = new ComboBox();
            comboBoxBaudRate = new ComboBox();
            comboBoxDataBits = new ComboBox();
            comboBoxParity = new ComboBox();
            comboBoxStopBits = new ComboBox();
            numericUpDownOverTime = new NumericUpDown();
            buttonOK = new Button();
            buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)numericUpDownOverTime).BeginInit();
            SuspendLayout();
            Label[] labels = { labelPortName, labelBaudRate, labelDataBits, labelParity, labelStopBits, labelOverTime };
            string[] labelNames = { "labelPortName", "labelBaudRate", "labelDataBits", "labelParity", "labelStopBits", "labelOverTime" };
            string[] labelTexts = { "Port Name", "Baud Rate", "Data Bits", "Parity", "Stop Bits", "Time-out (ms)" };
            Control[] editors = { comboBoxPortName, comboBoxBaudRate, comboBoxDataBits, comboBoxParity, comboBoxStopBits, numericUpDownOverTime };
            string[] editorNames = { "comboBoxPortName", "comboBoxBaudRate", "comboBoxDataBits", "comboBoxParity", "comboBoxStopBits", "numericUpDownOverTime" };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].Location = new Point(12, 15 + i * 40);
                labels[i].Name = labelNames[i];
                labels[i].Size = new Size(140, 28);
                labels[i].Text = labelTexts[i];
                editors[i].Location = new Point(160, 12 + i * 40);
                editors[i].Name = editorNames[i];
                editors[i].Size = new Size(210, 28);
                editors[i].TabIndex = i;
                Controls.Add(labels[i]);
                Controls.Add(editors[i]);
            }
            comboBoxBaudRate.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxDataBits.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxParity.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxStopBits.DropDownStyle = ComboBoxStyle.DropDownList;
            numericUpDownOverTime.Maximum = 600000;
            numericUpDownOverTime.Minimum = 100;
            numericUpDownOverTime.Increment = 100;
            //
            // buttonOK
            //
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(160, 258);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(100, 34);
            buttonOK.TabIndex = 6;
            buttonOK.Text = "OK";
            //
            // buttonCancel
            //
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(270, 258);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(100, 34);
            buttonCancel.TabIndex = 7;
            buttonCancel.Text = "Cancel";
            //
            // FormPort
            //
            AcceptButton = buttonOK;
            AutoScaleDimensions = new SizeF(10F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(384, 306);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormPort";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Port Settings";
            ((System.ComponentModel.ISupportInitialize)numericUpDownOverTime).EndInit();
            ResumeLayout(false);
        }
    }
}
