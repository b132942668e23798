namespace DTU.Controls
{
    partial class ControlHJ212
    {
        private System.ComponentModel.IContainer components = null;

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
            this.dataGridViewCmds = new System.Windows.Forms.DataGridView();
            this.ColumnNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEnabled = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnMonitorFactor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnAcquisitionTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnAcquisitionScaler = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnMBusAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFunctionCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnRegisterAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDataStructure = new System.Windows.Forms.DataGridViewComboBoxColumn();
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
            this.ColumnMonitorFactor,
            this.ColumnAcquisitionTime,
            this.ColumnAcquisitionScaler,
            this.ColumnMBusAddress,
            this.ColumnFunctionCode,
            this.ColumnRegisterAddress,
            this.ColumnNumber,
            this.ColumnDataStructure});
            this.dataGridViewCmds.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewCmds.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewCmds.Name = "dataGridViewCmds";
            this.dataGridViewCmds.RowHeadersVisible = false;
            this.dataGridViewCmds.RowTemplate.Height = 23;
            this.dataGridViewCmds.Size = new System.Drawing.Size(900, 620);
            this.dataGridViewCmds.TabIndex = 1;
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
            // ColumnMonitorFactor
            // 
            this.ColumnMonitorFactor.HeaderText = "Monitor Factor";
            this.ColumnMonitorFactor.Name = "ColumnMonitorFactor";
            this.ColumnMonitorFactor.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnMonitorFactor.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnMonitorFactor.Width = 135;
            // 
            // ColumnAcquisitionTime
            // 
            this.ColumnAcquisitionTime.HeaderText = "Acquisition Time (s)";
            this.ColumnAcquisitionTime.Name = "ColumnAcquisitionTime";
            this.ColumnAcquisitionTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnAcquisitionTime.Width = 170;
            // 
            // ColumnAcquisitionScaler
            // 
            this.ColumnAcquisitionScaler.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.ColumnAcquisitionScaler.HeaderText = "Acquisition Scaler";
            this.ColumnAcquisitionScaler.Name = "ColumnAcquisitionScaler";
            this.ColumnAcquisitionScaler.Width = 150;
            // 
            // ColumnMBusAddress
            // 
            this.ColumnMBusAddress.HeaderText = "Modbus Address";
            this.ColumnMBusAddress.Name = "ColumnMBusAddress";
            this.ColumnMBusAddress.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnMBusAddress.Width = 150;
            // 
            // ColumnFunctionCode
            // 
            this.ColumnFunctionCode.HeaderText = "Function Code";
            this.ColumnFunctionCode.Name = "ColumnFunctionCode";
            this.ColumnFunctionCode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnFunctionCode.Width = 130;
            // 
            // ColumnRegisterAddress
            // 
            this.ColumnRegisterAddress.HeaderText = "Register Address";
            this.ColumnRegisterAddress.Name = "ColumnRegisterAddress";
            this.ColumnRegisterAddress.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnRegisterAddress.Width = 150;
            // 
            // ColumnNumber
            // 
            this.ColumnNumber.HeaderText = "Number";
            this.ColumnNumber.Name = "ColumnNumber";
            this.ColumnNumber.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnNumber.Width = 80;
            // 
            // ColumnDataStructure
            // 
            this.ColumnDataStructure.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.ColumnDataStructure.HeaderText = "Data Structure";
            this.ColumnDataStructure.Name = "ColumnDataStructure";
            this.ColumnDataStructure.Width = 180;
            // 
            // ControlHJ212
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridViewCmds);
            this.Name = "ControlHJ212";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCmds)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dataGridViewCmds;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNo;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnEnabled;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnMonitorFactor;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnAcquisitionTime;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnAcquisitionScaler;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnMBusAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFunctionCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnRegisterAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNumber;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnDataStructure;
    }
}
