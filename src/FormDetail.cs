/*
 * Shows one log entry without editing. The constructor's time, type and message strings go into
 * two labels and a multi-line text box that grows with the resizable window.
 */
using DTU.Language;
using System.Drawing;
using System.Windows.Forms;

namespace DTU
{
    /// <summary>
    /// 日志详情窗口
    /// </summary>
    public class FormDetail : Form
    {
        public FormDetail(string time, string type, string message)
        {
            InitializeComponent();
            LanguageService.InitiMultiLanguages(this);
            labelTimeValue.Text = time;
            labelTypeValue.Text = type;
            textBoxMessage.Text = message;
        }

        private Label labelTime;
        private Label labelTimeValue;
        private Label labelType;
        private Label labelTypeValue;
        private TextBox textBoxMessage;

        private void InitializeComponent()
        {
            labelTime = new Label();
            labelTimeValue = new Label();
            labelType = new Label();
            labelTypeValue = new Label();
            textBoxMessage = new TextBox();
            SuspendLayout();
            //
            // labelTime
            //
            labelTime.Location = new Point(12, 12);
            labelTime.Name = "labelTime";
            labelTime.Size = new Size(110, 25);
            labelTime.Text = "Date Time";
            //
            // labelTimeValue
            //
            labelTimeValue.Location = new Point(130, 12);
            labelTimeValue.Name = "labelTimeValue";
            labelTimeValue.Size = new Size(440, 25);
            //
            // labelType
            //
            labelType.Location = new Point(12, 44);
            labelType.Name = "labelType";
            labelType.Size = new Size(110, 25);
            labelType.Text = "Type";
            //
            // labelTypeValue
            //
            labelTypeValue.Location = new Point(130, 44);
            labelTypeValue.Name = "labelTypeValue";
            labelTypeValue.Size = new Size(440, 25);
            //
            // textBoxMessage
            //
            textBoxMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBoxMessage.Location = new Point(12, 78);
            textBoxMessage.Multiline = true;
            textBoxMessage.Name = "textBoxMessage";
            textBoxMessage.ReadOnly = true;
            textBoxMessage.ScrollBars = ScrollBars.Vertical;
            textBoxMessage.Size = new Size(560, 270);
            textBoxMessage.TabIndex = 0;
            //
            // FormDetail
            //
            AutoScaleDimensions = new SizeF(10F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(584, 360);
            Controls.Add(labelTime);
            Controls.Add(labelTimeValue);
            Controls.Add(labelType);
            Controls.Add(labelTypeValue);
            Controls.Add(textBoxMessage);
            Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            MinimizeBox = false;
            Name = "FormDetail";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Detail";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
