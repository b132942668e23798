namespace DTU.Controls
{
    partial class ControlGeneralRW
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridViewCmds = new System.Windows.Forms.DataGridView();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnData = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnRemark = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCmds)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewCmds
            // 
            this.dataGridViewCmds.AllowUserToAddRows = false;
            this.dataGridViewCmds.AllowUserToDeleteRows = false;
            this.dataGridViewCmds.AllowUserToResizeColumns = false;
            this.dataGridViewCmds.AllowUserToResizeRows = false;
            this.dataGridViewCmds.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders;
            this.dataGridViewCmds.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewCmds.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewCmds.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridViewCmds.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCmds.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.ColumnData,
            this.ColumnRemark});
            this.dataGridViewCmds.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewCmds.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewCmds.Name = "dataGridViewCmds";
            this.dataGridViewCmds.RowHeadersVisible = false;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewCmds.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewCmds.RowTemplate.Height = 23;
            this.dataGridViewCmds.Size = new System.Drawing.Size(900, 620);
            this.dataGridViewCmds.TabIndex = 0;
            this.dataGridViewCmds.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewCmds_CellValueChanged);
            this.dataGridViewCmds.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridViewCmds_EditingControlShowing);
            // 
            // ColumnName
            // 
            this.ColumnName.HeaderText = "Name";
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.ReadOnly = true;
            this.ColumnName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnName.Width = 300;
            // 
            // ColumnData
            // 
            this.ColumnData.HeaderText = "Data";
            this.ColumnData.Name = "ColumnData";
            this.ColumnData.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnData.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnData.Width = 300;
            // 
            // ColumnRemark
            // 
            this.ColumnRemark.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnRemark.HeaderText = "Remark";
            this.ColumnRemark.Name = "ColumnRemark";
            this.ColumnRemark.ReadOnly = true;
            this.ColumnRemark.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnRemark.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ControlGeneralRW
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridViewCmds);
            this.Name = "ControlGeneralRW";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCmds)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnData;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnRemark;
        protected System.Windows.Forms.DataGridView dataGridViewCmds;
    }
}
