/*
 * Builds a fixed-size about dialog, applies LanguageService to it, then shows the running
 * assembly's version; OK closes it with DialogResult.OK.
 */
using DTU.Language;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DTU
{
    /// <summary>
    /// 关于窗口
    /// </summary>
    public class FormAbout : Form
    {
        public FormAbout()
        {
            InitializeComponent();
            LanguageService.InitiMultiLanguages(this);
            labelVersion.Text = string.Format("V{0}", Assembly.GetExecutingAssembly().GetName().Version);
        }

        private Label labelName;
        private Label labelVersion;
        private Button buttonOK;

        private void InitializeComponent()
        {
            labelName = new Label();
            labelVersion = new Label();
            buttonOK = new Button();
            SuspendLayout();
            //
            // labelName
            //
            labelName.Location = new Point(12, 20);
            labelName.Name = "labelName";
            labelName.Size = new Size(360, 30);
            labelName.Text = "DTU Tool";
            labelName.TextAlign = ContentAlignment.MiddleCenter;
            //
            // labelVersion
            //
            labelVersion.Location = new Point(12, 55);
            labelVersion.Name = "labelVersion";
            labelVersion.Size = new Size(360, 30);
            labelVersion.TextAlign = ContentAlignment.MiddleCenter;
            //
            // buttonOK
            //
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(147, 100);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(90, 34);
            buttonOK.TabIndex = 0;
            buttonOK.Text = "OK";
            //
            // FormAbout
            //
            AcceptButton = buttonOK;
            AutoScaleDimensions = new SizeF(10F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(384, 150);
            Controls.Add(labelName);
            Controls.Add(labelVersion);
            Controls.Add(buttonOK);
            Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormAbout";
            StartPosition = FormStartPosition.CenterParent;
            Text = "About";
            ResumeLayout(false);
        }
    }
}
