/*
 * Base for the parameter panels: it holds the command list and combo-box scheme passed to the
 * constructor and raises FunctionCmdEvent on behalf of subclasses. It offers six public
 * operations, each paired with a protected virtual ...Invoke method. When InvokeRequired is true,
 * an operation runs its method on the control's UI thread through Control.Invoke, which blocks the
 * caller until it finishes; otherwise it calls the method directly. The virtual methods do nothing
 * here, so a subclass supports only the operations it overrides. GetData and ExportParameters
 * create the dictionary, let the override add to it, and return it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using static DTU.Common.Helper;
using DTU.Scheme;

namespace DTU.Controls
{
    public class ControlBase : UserControl
    {
        #region 变量
        
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// 命令列表
        /// </summary>
        protected List<CommandItem> mCmds = new List<CommandItem>();
        /// <summary>
        /// 命令选项列表
        /// </summary>
        protected List<ComboBoxGroup> mComboBoxScheme = new List<ComboBoxGroup>();

        #endregion

        #region 事件

        /// <summary>
        /// Function命令点击事件
        /// </summary>
        public event FunctionCmdEventHandler FunctionCmdEvent;

        #endregion

        #region 初始化及构造函数

        /// <summary>
        /// The parameterless constructor keeps both lists empty.
        /// </summary>
        public ControlBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the caller's list references rather than copies, so later changes to those lists
        /// are seen here. A null argument replaces the empty default with null.
        /// </summary>
        public ControlBase(List<CommandItem> cmds, List<ComboBoxGroup> cbbgs)
        {
            InitializeComponent();
            mCmds = cmds;
            mComboBoxScheme = cbbgs;
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// Raises FunctionCmdEvent with a command's name and code; with no subscribers the call
        /// does nothing.
        /// </summary>
        protected void FunctionCmdClick(string name, string code)
        {
            if (FunctionCmdEvent != null)
                FunctionCmdEvent(name, code);
        }

        #region 对外接口

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            if (this.InvokeRequired)
            {
                ResetCallback callback = new ResetCallback(ResetInvoke);
                this.Invoke(callback);
            }
            else
            {
                ResetInvoke();
            }
        }

        /// <summary>
        /// 设置控件参数
        /// </summary>
        /// <param name="data">参数列表</param>
        public void SetData(Dictionary<string, string> data)
        {
            if (this.InvokeRequired)
            {
                SetDataCallback callback = new SetDataCallback(SetDataInvoke);
                this.Invoke(callback, data);
            }
            else
            {
                SetDataInvoke(data);
            }
        }

        /// <summary>
        /// 获取控件参数
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetData()
        {
            // A fresh dictionary on each call lets overrides use Add without meeting keys from an
            // earlier call.
            Dictionary<string, string> data = new Dictionary<string, string>();
            if (this.InvokeRequired)
            {
                GetDataCallback callback = new GetDataCallback(GetDataInvoke);
                // The dictionary travels in Invoke's argument array and the override fills this
                // same instance, which is why the method returns data rather than anything Invoke
                // gives back.
                this.Invoke(callback, data);
                return data;
            }
            else
            {
                GetDataInvoke(ref data);
                return data;
            }
        }

        /// <summary>
        /// 对比控件参数
        /// </summary>
        /// <param name="data"></param>
        public void CompareData(Dictionary<string, string> data)
        {
            if (this.InvokeRequired)
            {
                CompareDataCallback callback = new CompareDataCallback(CompareDataInvoke);
                this.Invoke(callback, data);
            }
            else
            {
                CompareDataInvoke(data);
            }
        }
        /// <summary>
        /// 导入参数
        /// </summary>
        /// <param name="data">参数列表</param>
        public void ImportParameters(Dictionary<string, string> data)
        {
            if (this.InvokeRequired)
            {
                ImportParametersCallback callback = new ImportParametersCallback(ImportParametersInvoke);
                this.Invoke(callback, data);
            }
            else
            {
                ImportParametersInvoke(data);
            }
        }

        /// <summary>
        /// 获取用于导出的参数
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> ExportParameters()
        {
            // Created as a SerializableDictionary, a Dictionary subtype as this assignment
            // requires, whereas GetData uses a plain Dictionary. Callers receive it typed as
            // Dictionary either way.
            Dictionary<string, string> data = new SerializableDictionary<string, string>();
            if (this.InvokeRequired)
            {
                ExportParametersCallback callback = new ExportParametersCallback(ExportParametersInvoke);
                this.Invoke(callback, data);
                return data;
            }
            else
            {
                ExportParametersInvoke(ref data);
                return data;
            }
        }

        #endregion

        #endregion

        #region 虚函数

        /// <summary>
        /// Default does nothing, so Reset has no effect unless a subclass overrides it.
        /// </summary>
        protected virtual void ResetInvoke()
        {

        }

        protected virtual void SetDataInvoke(Dictionary<string, string> data)
        {

        }

        /// <summary>
        /// Default adds nothing, so GetData returns an empty dictionary.
        /// </summary>
        protected virtual void GetDataInvoke(ref Dictionary<string, string> data)
        {

        }

        protected virtual void CompareDataInvoke(Dictionary<string, string> data)
        {

        }

        protected virtual void ImportParametersInvoke(Dictionary<string, string> data)
        {

        }

        /// <summary>
        /// Default adds nothing, so ExportParameters returns an empty dictionary.
        /// </summary>
        protected virtual void ExportParametersInvoke(ref Dictionary<string, string> data)
        {

        }

        #endregion

        #region 委托

        /// <summary>
        /// 重置的委托
        /// </summary>
        private delegate void ResetCallback();

        /// <summary>
        /// 设置参数的委托
        /// </summary>
        private delegate void SetDataCallback(Dictionary<string, string> data);

        /// <summary>
        /// 获取参数的委托
        /// </summary>
        /// <param name="data"></param>
        private delegate void GetDataCallback(ref Dictionary<string, string> data);

        /// <summary>
        /// 对比参数的委托
        /// </summary>
        /// <param name="data"></param>
        private delegate void CompareDataCallback(Dictionary<string, string> data);

        /// <summary>
        /// 导入参数的委托
        /// </summary>
        /// <param name="data"></param>
        private delegate void ImportParametersCallback(Dictionary<string, string> data);

        /// <summary>
        /// 导出参数的委托
        /// </summary>
        /// <param name="data"></param>
        private delegate void ExportParametersCallback(ref Dictionary<string, string> data);

        #endregion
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
        /// Sets the font, margin and 900 by 620 size that subclasses inherit, because the base
        /// constructor runs this before the subclass's own InitializeComponent adds its grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ControlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "ControlBase";
            this.Size = new System.Drawing.Size(900, 620);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
