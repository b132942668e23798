/*
 * Runs the main window of a serial-port configuration tool. It loads a project scheme file into a
 * set of parameter panels and talks to the device through one shared Communicate object, running
 * into-setup, read, write and function exchanges on background threads. Each exchange builds a
 * request frame with ProtocolDTU, sends it through mComm, parses the reply into a JSON response
 * object and pushes the returned key/value data into every panel in mControls. The buttons follow
 * a fixed sequence: open the port, go into setup (which chains straight into a read), then read
 * and write, with CommunicateStatus locking and restoring them around each exchange. Log lines
 * from worker threads and from the communication layer all reach the UI through ShowMessage.
 */
using DTU.Common;
using DTU.Controls;
using DTU.JsonData;
using static DTU.JsonData.JsonDTU;
using DTU.Language;
using DTU.Protocol;
using DTU.Scheme;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using static DTU.Common.Helper;

namespace DTU
{
    /// <summary>
    /// The main window. The designer fields and InitializeComponent sit at the end of the class,
    /// and the UI and worker-thread logic come first.
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// Builds and parses every setup, read, write and function frame. It is also the protocol
        /// that mComm uses, except while the upgrade dialog is open.
        /// </summary>
        private ProtocolDTU mDTUProtocol = new ProtocolDTU();
        /// <summary>
        /// Upgrade protocol that shares mComm. While the upgrade dialog is open,
        /// toolStripButtonUpgrade_Click swaps it in as mComm.CommProtocol.
        /// </summary>
        private ProtocolYMODEM mUpgradeProtocol = new ProtocolYMODEM();

        /// <summary>
        /// The single communication object used by every exchange. Its port settings and timeout
        /// come from Options and the three port fields below.
        /// </summary>
        private Communicate.Communicate mComm;

        /// <summary>
        /// Never assigned before the first SetPort call, so it starts as the enum default,
        /// Parity.None. Unlike port name, baud rate and timeout, parity, data bits and stop bits
        /// are not written to Options, so they return to these defaults on each launch.
        /// </summary>
        private Parity mPortParity;//校验
        private int mPortDataBits = 8;//数据位
        private StopBits mPortStopBits = StopBits.One;//停止位

        private CommandScheme mScheme = new CommandScheme();
        /// <summary>
        /// Keyed by group name, using the same strings as the listBoxGroup items, so a selected
        /// list entry maps straight to its panel.
        /// </summary>
        private Dictionary<string, ControlBase> mControls = new Dictionary<string, ControlBase>();//组件管理
        /// <summary>
        /// Created once and reused, so each Send Cmd click shows the same dialog instance with its
        /// last CmdStr.
        /// </summary>
        private FormCmd mTestCmdForm = new FormCmd();//测试窗口

        /// <summary>
        /// Built in InitiParameters around mUpgradeProtocol. toolStripButtonUpgrade_Click returns
        /// early while it is null.
        /// </summary>
        private FormUpgrade mUpgradeForm;
        /// <summary>
        /// Set to the Project and Parameter folders under the startup path. They are the default
        /// locations for the project and parameter file dialogs.
        /// </summary>
        private string mProjectDirectory = string.Empty;
        private string mParameterDirectory = string.Empty;

        /// <summary>
        /// 主窗口
        /// </summary>
        public FormMain()
        {
            // InitiParameters appends the version to whatever Text holds at that point, so it has
            // to run after the designer has set the title.
            InitializeComponent();
            LanguageService.InitiMultiLanguages(this);
            InitiParameters();
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitiParameters()
        {
            // The upgrade protocol below is given this same Communicate instance, so both
            // protocols share one port and one set of settings.
            mComm = new Communicate.Communicate(mDTUProtocol);
            // The communication layer reports sent and received traffic through ShowMessage. Those
            // calls may come from worker threads, and ShowMessage marshals them with Invoke.
            mComm.MessageReceived += ShowMessage;

            mUpgradeProtocol.Comm = mComm;
            mUpgradeProtocol.MessageReceived += ShowMessage;

            // Options.Load has to run before the next two lines, because they read the persisted
            // timeout, port name and baud rate.
            Options.Load();
            mComm.OverTime = Options.OverTime;
            // Configures the port without opening it. Opening happens only in
            // ToolStripButtonOpen_Click.
            mComm.SetPort(Options.PortName, Options.Baudrate, mPortParity, mPortDataBits, mPortStopBits);

            //初始化测试框
            mTestCmdForm.TestCmdEvent += SendTestCmd;

            //初始化升级框
            mUpgradeForm = new FormUpgrade(mUpgradeProtocol);

            // Directory.CreateDirectory does nothing when the folder already exists, so these
            // calls are safe on every start and make sure the dialog folders exist.
            mProjectDirectory = Path.Combine(Application.StartupPath, "Project");
            mParameterDirectory = Path.Combine(Application.StartupPath, "Parameter");
            Directory.CreateDirectory(mProjectDirectory);
            Directory.CreateDirectory(mParameterDirectory);

            // Appends the four-part executing assembly version to the title, for example "DTU
            // Tool" becomes "DTU Tool V" followed by that version.
            Text = string.Format("{0} V{1}", Text, Assembly.GetExecutingAssembly().GetName().Version);
        }

        /// <summary>
        /// 使用配置方案加载UI
        /// </summary>
        /// <param name="path"></param>
        private void LoadScheme(string path)
        {
            // A missing file returns silently, leaving the current panels and log untouched.
            if (!File.Exists(path))
            { return; }

            try
            {
                ShowMessage(DateTime.Now, CustomMessage.NOTE, LanguageService.GetLanguageString("Load project template: ") + path);
                // Parses the file into UIScheme, the groups of commands, and ComboBoxScheme, the
                // shared option lists used by the panels.
                mScheme.LoadScheme(path);

                // Old panels are cleared only when the new scheme has at least one group. A file
                // with no groups keeps the previous project on screen while still recording its
                // file name.
                if (mScheme.UIScheme.Count > 0)
                {
                    mControls.Clear();
                    listBoxGroup.Items.Clear();
                    panelShow.Controls.Clear();
                }

                // A group whose name is already in mControls is skipped, so only the first of any
                // duplicate names gets a panel. A group whose UIType CreateControl does not know
                // returns null and is neither listed nor shown.
                foreach (CommandGroup group in mScheme.UIScheme)
                {
                    if (!mControls.ContainsKey(group.GroupName))
                    {
                        ControlBase control = CreateControl(group.UIType, group.CommandList, mScheme.ComboBoxScheme);
                        if (control != null)
                        {
                            control.Dock = DockStyle.Fill;

                            // Every panel is added to panelShow hidden. The only one made visible
                            // is the one selected in the list box.
                            panelShow.Controls.Add(control);
                            control.Visible = false;
                            listBoxGroup.Items.Add(group.GroupName);
                            mControls.Add(group.GroupName, control);
                        }
                    }
                }

                if (mControls.Count > 0)
                {
                    // Setting the index from -1 to 0 raises SelectedIndexChanged. The next line
                    // also forces the first panel visible directly.
                    listBoxGroup.SelectedIndex = 0;
                    mControls[listBoxGroup.Items[0].ToString()].Visible = true;
                }
                // Only the file name is stored, not the path. FormMain_Load later combines it with
                // mProjectDirectory, so a project picked from another folder is not found there on
                // the next start.
                Options.ProjectFileName = Path.GetFileName(path);
                ShowMessage(DateTime.Now, CustomMessage.NOTE, LanguageService.GetLanguageString("Load project successfully!"));
            }
            catch
            {
                // Any exception in parsing or control creation ends here. Panels that were already
                // cleared or added stay as they are.
                ShowMessage(DateTime.Now, CustomMessage.ERROR, LanguageService.GetLanguageString("Load project failed!"));
            }
        }

        /// <summary>
        /// 创建UI
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cmds"></param>
        /// <param name="cbbScheme"></param>
        /// <returns></returns>
        private ControlBase CreateControl(int type, List<CommandItem> cmds, List<ComboBoxGroup> cbbScheme)
        {
            // Maps the scheme's numeric UI type to a panel class, using the values 1 to 6. Any
            // other value yields null, which LoadScheme treats as "no panel".
            switch (type)
            {
                case 1:
                    return new ControlGeneralRW(cmds, cbbScheme);
                case 2:
                    return new ControlHJ212(cmds, cbbScheme);
                case 3:
                    return new ControlAutoQuery(cmds, cbbScheme);
                case 4:
                    // Only the function panel raises commands back to this form. Its
                    // FunctionCmdEvent routes to FunctionCmdClick, which runs ThdExecute on a
                    // worker thread.
                    ControlFunction controlFunction = new ControlFunction(cmds, cbbScheme);
                    controlFunction.FunctionCmdEvent += FunctionCmdClick;
                    return controlFunction;
                case 5:
                    return new ControlGeneralRWForServer(cmds, cbbScheme);
                case 6:
                    // The home panel is built without the group's commands or combo box scheme.
                    return new ControlHome();
                default: return null;
            }
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="time"></param>
        /// <param name="pType"></param>
        /// <param name="pMsg"></param>
        private void ShowMessage(DateTime time, CustomMessage pType, string pMsg)
        {
            // Invoke blocks the calling thread until the UI thread has added the row, so worker
            // threads log in order and never touch listViewLog directly.
            Invoke(new MethodInvoker(delegate
            {
                ListViewItem item = new ListViewItem(new string[] { time.ToString("yyyy-MM-dd HH:mm:ss.fff"), Enum.GetName(typeof(CustomMessage), pType), pMsg });
                // SEND rows are light blue, RECEIVE rows light green and ERROR rows red. Every
                // other type, such as NOTE, is light yellow.
                item.BackColor = pType == CustomMessage.SEND ? Color.LightBlue : (pType == CustomMessage.RECEIVE ? Color.LightGreen : (pType == CustomMessage.ERROR ? Color.Red : Color.LightYellow));
                listViewLog.Items.Add(item);
                // Setting TopItem scrolls the list so the newest row is shown at the top of the
                // view.
                listViewLog.TopItem = item;
            }));
        }

        /// <summary>
        /// true locks the UI for an exchange: each button's current Enabled is saved in its Tag,
        /// then the button is disabled. false restores each button from its Tag. Every true must be
        /// matched by a false, and the Tags must already hold bools
        /// (RefreshButtonPermissions(Normal) sets them at load), or the casts in the else branch
        /// throw.
        /// </summary>
        private void CommunicateStatus(bool status)
        {
            Invoke(new MethodInvoker(delegate
            {
                if (status)
                {
                    // Marquee shows an indeterminate busy bar while an exchange runs. Continuous,
                    // in the restore branch, stops it.
                    toolStripProgressBarProcess.Style = ProgressBarStyle.Marquee;

                    toolStripButtonIntoSetup.Tag = toolStripButtonIntoSetup.Enabled;
                    toolStripButtonIntoSetup.Enabled = false;

                    toolStripButtonReadAll.Tag = toolStripButtonReadAll.Enabled;
                    toolStripButtonReadAll.Enabled = false;

                    toolStripButtonWrite.Tag = toolStripButtonWrite.Enabled;
                    toolStripButtonWrite.Enabled = false;

                    toolStripButtonSendCmd.Tag = toolStripButtonSendCmd.Enabled;
                    toolStripButtonSendCmd.Enabled = false;

                    toolStripButtonUpgrade.Tag = toolStripButtonUpgrade.Enabled;
                    toolStripButtonUpgrade.Enabled = false;

                    toolStripButtonImportParameters.Tag = toolStripButtonImportParameters.Enabled;
                    toolStripButtonImportParameters.Enabled = false;

                    toolStripButtonExportParameters.Tag = toolStripButtonExportParameters.Enabled;
                    toolStripButtonExportParameters.Enabled = false;

                    panelShow.Enabled = false;
                }
                else
                {
                    toolStripProgressBarProcess.Style = ProgressBarStyle.Continuous;

                    // Restores exactly what was saved by the last true call. Any Enabled change
                    // made between the two calls is overwritten here, which is why the workers
                    // apply new permissions only after this restore.
                    toolStripButtonIntoSetup.Enabled = (bool)toolStripButtonIntoSetup.Tag;
                    toolStripButtonReadAll.Enabled = (bool)toolStripButtonReadAll.Tag;
                    toolStripButtonWrite.Enabled = (bool)toolStripButtonWrite.Tag;
                    toolStripButtonSendCmd.Enabled = (bool)toolStripButtonSendCmd.Tag;
                    toolStripButtonUpgrade.Enabled = (bool)toolStripButtonUpgrade.Tag;
                    toolStripButtonImportParameters.Enabled = (bool)toolStripButtonImportParameters.Tag;
                    toolStripButtonExportParameters.Enabled = (bool)toolStripButtonExportParameters.Tag;
                    panelShow.Enabled = true;
                }
            }));
        }

        /// <summary>
        /// 刷新串口参数
        /// </summary>
        private void RefreshPortInfo()
        {
            // With the default fields, the tail reads ", 8, NONE, 1", because Parity.None is
            // upper-cased and StopBits.One casts to 1.
            toolStripStatusLabelPort.Text = string.Format("PORT: {0}, {1}, {2}, {3}, {4}", Options.PortName, Options.Baudrate, mPortDataBits, mPortParity.ToString().ToUpper(), (byte)mPortStopBits);
        }

        /// <summary>
        /// 刷新按键权限
        /// </summary>
        /// <param name="group">权限组</param>
        private void RefreshButtonPermissions(ButtonPermissionGroup group)
        {
            // Runs through Invoke because the worker threads call this from their finally blocks.
            Invoke(new MethodInvoker(delegate
            {
                switch (group)
                {
                    // The Normal group is the only one that also writes Tag. This seeds the bool
                    // Tags that CommunicateStatus(false) casts, and it must run at load before any
                    // exchange.
                    case ButtonPermissionGroup.Normal://默认状态
                        {
                            toolStripButtonLoadProject.Enabled = true;
                            toolStripButtonLoadProject.Tag = true;

                            toolStripButtonPort.Enabled = true;
                            toolStripButtonPort.Tag = true;
                            toolStripButtonOpen.Enabled = true;
                            toolStripButtonOpen.Tag = true;
                            toolStripButtonClose.Enabled = false;
                            toolStripButtonClose.Tag = false;

                            toolStripButtonIntoSetup.Enabled = false;
                            toolStripButtonIntoSetup.Tag = false;
                            toolStripButtonReadAll.Enabled = false;
                            toolStripButtonReadAll.Tag = false;
                            toolStripButtonWrite.Enabled = false;
                            toolStripButtonWrite.Tag = false;

                            toolStripButtonSendCmd.Enabled = false;
                            toolStripButtonSendCmd.Tag = false;

                            toolStripButtonUpgrade.Enabled = false;
                            toolStripButtonUpgrade.Tag = false;

                            panelShow.Enabled = false;

                            toolStripButtonImportParameters.Enabled = false;
                            toolStripButtonImportParameters.Tag = false;
                            toolStripButtonExportParameters.Enabled = false;
                            toolStripButtonExportParameters.Tag = false;
                            break;
                        }
                    // Groups other than Normal change only Enabled, and only for the buttons
                    // listed. Controls left out keep their previous state; for example, panelShow
                    // and import/export stay disabled after opening the port until setup succeeds.
                    case ButtonPermissionGroup.AfterOpenPort:
                        {
                            toolStripButtonLoadProject.Enabled = false;
                            toolStripButtonPort.Enabled = false;
                            toolStripButtonOpen.Enabled = false;
                            toolStripButtonClose.Enabled = true;

                            toolStripButtonIntoSetup.Enabled = true;
                            toolStripButtonReadAll.Enabled = false;
                            toolStripButtonWrite.Enabled = false;

                            toolStripButtonSendCmd.Enabled = true;

                            toolStripButtonUpgrade.Enabled = true;
                            break;
                        }
                    // Write stays disabled until a read succeeds, so parameters can only be saved
                    // after the panels hold device values.
                    case ButtonPermissionGroup.AfterIntoSetup:
                        {
                            toolStripButtonLoadProject.Enabled = false;
                            toolStripButtonPort.Enabled = false;
                            toolStripButtonOpen.Enabled = false;
                            toolStripButtonClose.Enabled = true;

                            toolStripButtonIntoSetup.Enabled = false;
                            toolStripButtonReadAll.Enabled = true;
                            toolStripButtonWrite.Enabled = false;

                            panelShow.Enabled = true;

                            toolStripButtonImportParameters.Enabled = true;
                            toolStripButtonExportParameters.Enabled = true;

                            break;
                        }
                    // This group leaves panelShow and import/export as AfterIntoSetup set them.
                    // Enabling Write here also unlocks function commands, which FunctionCmdClick
                    // gates on Write.Enabled.
                    case ButtonPermissionGroup.AfterReadAll:
                        {
                            toolStripButtonLoadProject.Enabled = false;
                            toolStripButtonPort.Enabled = false;
                            toolStripButtonOpen.Enabled = false;
                            toolStripButtonClose.Enabled = true;

                            toolStripButtonIntoSetup.Enabled = false;
                            toolStripButtonReadAll.Enabled = true;
                            toolStripButtonWrite.Enabled = true;
                            break;
                        }
                    default: break;
                }
            }));
        }

        /// <summary>
        /// 进入设置模式
        /// </summary>
        private void ThdIntoSetup()
        {
            ShowMessage(DateTime.Now, CustomMessage.NOTE, LanguageService.GetLanguageString("Into setup mode..."));


            // The flag stays false unless the try block reaches its end. A false parse result and
            // an exception both report failure in finally.
            bool runningStatus = false;
            try
            {
                string msg = string.Empty;

                //发送请求命令
                byte[] requestBytes = mDTUProtocol.GetIntoSetupRequestFrame(ref msg);
                // The msg filled in by the frame builder is logged before the request is sent.
                ShowMessage(DateTime.Now, CustomMessage.NOTE, msg);

                //发送命令，接收结果
                byte[] respondData = mComm.RequestCyclicity(requestBytes);


                //检查
                if (!mDTUProtocol.AnalysisIntoSetupResponse(respondData, ref msg))
                {
                    // The return still passes through finally, which logs "Into setup mode
                    // failed!"; the msg set by the parser is not shown on this path.
                    return;
                }



                ShowMessage(DateTime.Now, CustomMessage.NOTE, msg);


                // Delays by 500 ms before finally reports success and starts the follow-on read on
                // this same thread.
                Thread.Sleep(500);
                runningStatus = true;
            }
            catch (Exception ex)
            {
                ShowMessage(DateTime.Now, CustomMessage.ERROR, ex.Message);
                runningStatus = false;
            }
            finally
            {
                // The order here matters. The buttons are first restored from the Tags saved by
                // the click handler, then the setup permissions are applied, then the UI is locked
                // again with those new states saved. ThdReadAll's own CommunicateStatus(false)
                // then restores the setup state rather than the pre-setup one. Swapping the first
                // two steps would let the restore undo AfterIntoSetup.
                CommunicateStatus(false);
                if (runningStatus)
                {
                    ShowMessage(DateTime.Now, CustomMessage.NOTE, LanguageService.GetLanguageString("Into setup mode successfully!"));
                    RefreshButtonPermissions(ButtonPermissionGroup.AfterIntoSetup);

                    CommunicateStatus(true);
                    // Runs synchronously on this worker thread, so entering setup always ends with
                    // a full parameter read.
                    ThdReadAll();
                }
                else
                { ShowMessage(DateTime.Now, CustomMessage.ERROR, LanguageService.GetLanguageString("Into setup mode failed!")); }
            }
        }

        /// <summary>
        /// 读全部线程
        /// </summary>
        private void ThdReadAll()
        {
            ShowMessage(DateTime.Now, CustomMessage.NOTE, LanguageService.GetLanguageString("Read parameters..."));

            // msg collects the outcome of every path. finally logs it as NOTE on success and as
            // ERROR otherwise.
            bool runningStatus = false;
            string msg = string.Empty;
            try
            {
                //发送请求命令
                byte[] requestBytes = mDTUProtocol.GetReadRequestFrame(ref msg);
                ShowMessage(DateTime.Now, CustomMessage.NOTE, msg);

                //发送命令，接收结果
                byte[] respondData = mComm.RequestWithChecking(requestBytes, true);

                //检查
                JsonBase read = new ReadResponse();

                // read is passed by ref, so the parser can fill the ReadResponse instance or
                // replace it with another JsonBase. The casts below rely on it still being a
                // ReadResponse.
                if (!mDTUProtocol.AnalysisReadResponse(respondData, ref read))
                {
                    msg = LanguageService.GetLanguageString("Read parameters failed!");
                    return;
                }
                ShowMessage(DateTime.Now, CustomMessage.NOTE, read.GetJsonStr());


                //检查并处理结果
                if (((ReadResponse)read).respond != new ReadResponse().respond)
                {
                    msg = LanguageService.GetLanguageString("Read parameters failed, unmatched response!");
                    return;
                }

                Dictionary<string, string> dic = ((ReadResponse)read).data;

                // The same dictionary goes to every panel through SetData.
                foreach (KeyValuePair<string, ControlBase> p in mControls)
                {
                    p.Value.SetData(dic);
                }


                msg = LanguageService.GetLanguageString("Read parameters successfully!");
                runningStatus = true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                runningStatus = false;
            }
            finally
            {
                CommunicateStatus(false);

                if (runningStatus)
                {
                    ShowMessage(DateTime.Now, CustomMessage.NOTE, msg);
                    // Applied after CommunicateStatus(false), so the read permissions are not
                    // overwritten by the restore.
                    RefreshButtonPermissions(ButtonPermissionGroup.AfterReadAll);
                }
                else
                { ShowMessage(DateTime.Now, CustomMessage.ERROR, msg); }
            }
        }

        /// <summary>
        /// 参数保存
        /// </summary>
        private void ThdWrite()
        {
            ShowMessage(DateTime.Now, CustomMessage.NOTE, LanguageService.GetLanguageString("Save parameters..."));


            bool runningStatus = false;
            string msg = string.Empty;
            try
            {
                //获取命令的参数
                Dictionary<string, string> needSaveDic = new Dictionary<string, string>();
                // Collects the current values from every panel into one dictionary, which is sent
                // as a single write request.
                foreach (KeyValuePair<string, ControlBase> p in mControls)
                {
                    needSaveDic = MergeDictionary(needSaveDic, p.Value.GetData());
                }

                //发送请求命令
                if (needSaveDic.Count == 0)
                {
                    msg = LanguageService.GetLanguageString("No parameters!");
                    return;
                }

                msg = string.Empty;
                byte[] requestBytes = mDTUProtocol.GetWriteRequestFrame(needSaveDic, ref msg);
                ShowMessage(DateTime.Now, CustomMessage.NOTE, msg);

                //发送命令，接收结果
                byte[] respondData = mComm.RequestWithChecking(requestBytes, true);

                //检查
                JsonBase write = new WriteResponse();
                // The write reply goes through the same parser as a read, with a WriteResponse
                // instance passed by ref. The respond check below then compares it with
                // WriteResponse's default.
                if (!mDTUProtocol.AnalysisReadResponse(respondData, ref write))
                {
                    msg = LanguageService.GetLanguageString("Save parameters failed!");
                    return;
                }
                ShowMessage(DateTime.Now, CustomMessage.NOTE, write.GetJsonStr());

                //检查并处理结果
                if (((WriteResponse)write).respond != new WriteResponse().respond)
                {
                    msg = LanguageService.GetLanguageString("Save parameters failed, unmatched response!");
                    return;
                }

                // The device's data is taken as the values it actually stored, and each sent key
                // is checked against it.
                Dictionary<string, string> resultDic = ((WriteResponse)write).data;

                Dictionary<string, string> cmpDic = new Dictionary<string, string>();
                bool statusFlag = true;
                // Fails the save if any sent key is missing from the reply or differs from it,
                // while collecting the echoed values for the panels. Example: sent {A:"1", B:"2"},
                // reply {A:"1", B:"3"} sets statusFlag false and gives cmpDic {A:"1", B:"3"}. A
                // missing key fails the save but adds nothing to cmpDic.
                foreach (KeyValuePair<string, string> p in needSaveDic)
                {
                    if (!resultDic.ContainsKey(p.Key))
                    {
                        statusFlag = false;
                    }
                    else
                    {
                        if (resultDic.ContainsKey(p.Key))
                        {
                            if (p.Value != resultDic[p.Key])
                            {
                                statusFlag = false;
                            }

                            if (!cmpDic.ContainsKey(p.Key))
                            {
                                cmpDic.Add(p.Key, resultDic[p.Key]);
                            }
                        }
                    }
                }

                // Every panel receives the echoed values through CompareData, even when the save
                // failed, so it can match its own fields against the stored values.
                foreach (KeyValuePair<string, ControlBase> p in mControls)
                {
                    p.Value.CompareData(cmpDic);
                }

                if (statusFlag)
                {
                    runningStatus = true;
                    msg = LanguageService.GetLanguageString("Save parameters successfully!");
                }
                else
                {
                    // runningStatus stays false here, so the partial-failure message is logged as
                    // an error.
                    msg = LanguageService.GetLanguageString("Save parameters failed, some parameters failed!");
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                runningStatus = false;
            }
            finally
            {
                CommunicateStatus(false);
                if (runningStatus)
                { ShowMessage(DateTime.Now, CustomMessage.NOTE, msg); }
                else
                { ShowMessage(DateTime.Now, CustomMessage.ERROR, msg); }
            }
        }

        private void ThdExecute(object obj)
        {
            // The caller passes a string[]. Because of array covariance it casts to object[] here.
            // The first element is the display name and the second is the function code.
            object[] objArray = (object[])obj;
            // An argument with any other element count returns before anything is logged or sent.
            if (objArray.Length != 2)
            {
                return;
            }
            string name = objArray[0].ToString();
            string code = objArray[1].ToString();


            ShowMessage(DateTime.Now, CustomMessage.NOTE, name);

            bool runningStatus = false;
            string msg = string.Empty;
            try
            {
                //发送请求命令
                string rspMsg = string.Empty;
                byte[] requestBytes = mDTUProtocol.GetFunctionRequestFrame(code, ref rspMsg);
                ShowMessage(DateTime.Now, CustomMessage.NOTE, rspMsg);

                //发送命令，接收结果
                byte[] respondData = mComm.RequestWithChecking(requestBytes, true);


                //检查
                JsonBase function = new FunctionResponse();

                // The reply is parsed into a FunctionResponse through the same parser used for
                // reads.
                if (!mDTUProtocol.AnalysisReadResponse(respondData, ref function))
                {
                    msg = LanguageService.GetLanguageString("Execute function failed!");
                    return;
                }
                ShowMessage(DateTime.Now, CustomMessage.NOTE, function.GetJsonStr());


                //检查并处理结果
                if (((FunctionResponse)function).respond != new FunctionResponse().respond)
                {
                    msg = LanguageService.GetLanguageString("Execute function failed, unmatched response!");
                    return;
                }

                Dictionary<string, string> dic = ((FunctionResponse)function).data;
                // The device's result code decides the outcome. Only 200 counts as success; 400,
                // 404 and any other value each log their own error text together with the code.
                int responseCode = ((FunctionResponse)function).code;

                switch (responseCode)
                {
                    case 200:
                        runningStatus = true;
                        msg = LanguageService.GetLanguageString("Execute function successfully!");
                        break;
                    case 400:
                        runningStatus = false;
                        msg = string.Format("{0}: {1}", responseCode, LanguageService.GetLanguageString("Execute function failed!"));
                        break;
                    case 404:
                        runningStatus = false;
                        msg = string.Format("{0}: {1}", responseCode, LanguageService.GetLanguageString("The function is not supported!"));
                        break;
                    default:
                        runningStatus = false;
                        msg = string.Format("{0}: {1}", responseCode, LanguageService.GetLanguageString("Unknown function!"));
                        break;
                }

                // Panels are updated from the reply's data only when the code was 200.
                if (runningStatus)
                {
                    foreach (KeyValuePair<string, ControlBase> p in mControls)
                    {
                        p.Value.SetData(dic);
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                runningStatus = false;
            }
            finally
            {
                CommunicateStatus(false);
                if (runningStatus)
                { ShowMessage(DateTime.Now, CustomMessage.NOTE, msg); }
                else
                { ShowMessage(DateTime.Now, CustomMessage.ERROR, msg); }
            }
        }


        /// <summary>
        /// Sends the test form's CmdStr as ASCII bytes without waiting for a checked reply. The
        /// cmdStr argument is not used.
        /// </summary>
        private void SendTestCmd(string cmdStr)
        {
            mComm.RequestWithoutChecking(Encoding.ASCII.GetBytes(mTestCmdForm.CmdStr));
        }

        private void FunctionCmdClick(string name, string code)
        {
            // Write is enabled only after a successful read and while no exchange holds the UI
            // lock, so function commands are ignored at any other time.
            if (!toolStripButtonWrite.Enabled)
            { return; }

            CommunicateStatus(true);
            // A string[] with name and code is passed as the thread's object argument. ThdExecute
            // expects exactly this pair.
            new Thread(ThdExecute) { IsBackground = true }.Start(new string[] { name, code });
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            // Seeds the button Tags with bools before any exchange can call
            // CommunicateStatus(false).
            RefreshButtonPermissions(ButtonPermissionGroup.Normal);
            RefreshPortInfo();

            // Uses the project file name persisted from the last load. If that file is gone, it
            // falls back to whichever *.xml file Directory.GetFiles lists first, or loads nothing
            // when the folder has none.
            string projectFile = Path.Combine(mProjectDirectory, Options.ProjectFileName);
            if (!File.Exists(projectFile))
            {
                string[] files = Directory.GetFiles(mProjectDirectory, "*.xml");
                if (files.Length > 0)
                { projectFile = files[0]; }
                else
                { return; }
            }

            // Posted, not run from a thread: Mono reports no Invoke required while Load runs, so
            // an Invoke from a thread started here could run the load on that thread.
            BeginInvoke(new MethodInvoker(delegate
            {
                LoadScheme(projectFile);
            }));
        }

        private void ListBoxGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list for another project leaves no selection, or one already gone.
            string group = listBoxGroup.SelectedItem?.ToString();
            // Panels are swapped only when the target is hidden. Re-selecting the visible panel
            // does nothing.
            if (group == null || !mControls.ContainsKey(group))
            { return; }
            if (!mControls[group].Visible)
            {
                mControls[group].Visible = true;
                // Hides every other visible child of panelShow, so at most one panel shows at a
                // time.
                for (int i = 0; i < panelShow.Controls.Count; i++)
                {
                    if (panelShow.Controls[i].Visible && panelShow.Controls[i] != mControls[group])
                    {
                        panelShow.Controls[i].Visible = false;
                    }
                }
            }
        }

        private void ListViewLog_DoubleClick(object sender, EventArgs e)
        {
            // Opens a detail view of the first selected row's time, type and message columns. With
            // no selection it does nothing.
            if (listViewLog.SelectedItems == null
                || listViewLog.SelectedItems.Count == 0)
            { return; }

            FormDetail frmDetail = new FormDetail(
                listViewLog.SelectedItems[0].SubItems[0].Text,
                listViewLog.SelectedItems[0].SubItems[1].Text,
                listViewLog.SelectedItems[0].SubItems[2].Text);
            frmDetail.ShowDialog();
            // ShowDialog does not dispose the form when it closes, so the form is disposed here
            // after the modal returns.
            frmDetail.Dispose();
        }

        private void ToolStripButtonPort_Click(object sender, EventArgs e)
        {
            // The dialog is pre-filled with the current settings.
            FormPort frmPort = new FormPort()
            {
                PortName = Options.PortName,
                PortBaudRate = Options.Baudrate,
                PortDataBits = mPortDataBits,
                PortStopBits = mPortStopBits,
                PortParity = mPortParity,
                OverTime = Options.OverTime
            };
            // On OK the changes go to Options, the port fields and mComm. Cancel leaves everything
            // unchanged.
            if (frmPort.ShowDialog() == DialogResult.OK)
            {
                Options.PortName = frmPort.PortName;
                Options.Baudrate = frmPort.PortBaudRate;
                mPortDataBits = frmPort.PortDataBits;
                mPortStopBits = frmPort.PortStopBits;
                mPortParity = frmPort.PortParity;

                Options.OverTime = frmPort.OverTime;
                // The timeout is pushed to mComm directly, because it is not part of the SetPort
                // arguments.
                mComm.OverTime = frmPort.OverTime;

                // Reapplies all five settings to the port, then refreshes the status bar text.
                mComm.SetPort(Options.PortName, Options.Baudrate, mPortParity, mPortDataBits, mPortStopBits);
                RefreshPortInfo();
            }
        }

        private void ToolStripButtonOpen_Click(object sender, EventArgs e)
        {
            // Permissions advance only when Open reports success. A failed open leaves the Normal
            // layout in place.
            if (mComm.Open())
            { RefreshButtonPermissions(ButtonPermissionGroup.AfterOpenPort); }
        }

        private void ToolStripButtonClose_Click(object sender, EventArgs e)
        {
            mComm.Close();
            // Going back to Normal also resets every Tag, so state saved by earlier exchanges is
            // discarded.
            RefreshButtonPermissions(ButtonPermissionGroup.Normal);
        }

        private void ToolStripButtonIntoSetup_Click(object sender, EventArgs e)
        {
            // Moving focus to the panel before locking the UI may make an edit box commit its
            // value before the worker reads the panels.
            panelShow.Focus();
            // The lock is taken on the UI thread before the worker starts. The worker's finally
            // releases it.
            CommunicateStatus(true);
            new Thread(ThdIntoSetup) { IsBackground = true }.Start();
        }

        private void ToolStripButtonWrite_Click(object sender, EventArgs e)
        {
            panelShow.Focus();
            CommunicateStatus(true);
            new Thread(ThdWrite) { IsBackground = true }.Start();
        }

        private void ToolStripButtonReadAll_Click(object sender, EventArgs e)
        {
            panelShow.Focus();
            CommunicateStatus(true);
            new Thread(ThdReadAll) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Only the on-screen log is cleared. Entries are not stored anywhere else in this form.
        /// </summary>
        private void ToolStripButtonClearLog_Click(object sender, EventArgs e)
        {
            listViewLog.Items.Clear();
        }

        private void ToolStripButtonSendCmd_Click(object sender, EventArgs e)
        {
            mTestCmdForm.ShowDialog();
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Persists the port name, baud rate, timeout and last project file name for the next
            // start.
            Options.Save();
        }

        private void toolStripButtonCalculator_Click(object sender, EventArgs e)
        {
            // Starts the system calculator and Notepad by their executable names.
            Process.Start(new ProcessStartInfo { FileName = "calc.exe" });
        }

        private void toolStripButtonNoteBook_Click(object sender, EventArgs e)
        {
            Process.Start(new ProcessStartInfo { FileName = "notepad.exe" });
        }

        private void timerDateTime_Tick(object sender, EventArgs e)
        {
            // Called every 1000 ms by timerDateTime to keep the toolbar clock current to the
            // second.
            toolStripLabelDateTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ");
        }

        private void toolStripButtonAbout_Click(object sender, EventArgs e)
        {
            FormAbout form = new FormAbout();
            form.ShowDialog();
        }

        /// <summary>
        /// Reads a .pms parameter file and gives its whole parameter set to every panel through
        /// ImportParameters. Nothing is sent to the device. It returns quietly when no project
        /// panels exist or the file holds no parameters, and any exception is logged as a failed
        /// import.
        /// </summary>
        private void toolStripButtonImportParameters_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFileDlg = new OpenFileDialog()
                {
                    Filter = "(.pms)|*.pms",
                    InitialDirectory = mParameterDirectory
                };

                if (openFileDlg.ShowDialog() != DialogResult.OK)
                { return; }

                ParameterScheme pScheme = new ParameterScheme();
                pScheme.LoadScheme(openFileDlg.FileName);

                if (mControls.Count == 0 || pScheme.Parameters.Count == 0)
                { return; }
                ShowMessage(DateTime.Now, CustomMessage.NOTE,
                    LanguageService.GetLanguageString("Import parameters..."));

                foreach (KeyValuePair<string, ControlBase> p in mControls)
                {
                    p.Value.ImportParameters(pScheme.Parameters);
                }

                ShowMessage(DateTime.Now, CustomMessage.NOTE,
                    LanguageService.GetLanguageString("Import parameters successfully!"));
            }
            catch
            {
                ShowMessage(DateTime.Now, CustomMessage.ERROR,
                    LanguageService.GetLanguageString("Import parameters failed!"));
            }
        }

        /// <summary>
        /// Merges each panel's exported parameters into one ParameterScheme and saves it to the
        /// chosen .pms file. Any exception while collecting or saving is logged as a failed export.
        /// </summary>
        private void toolStripButtonExportParameters_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDlg = new SaveFileDialog()
                {
                    Filter = "(.pms)|*.pms",
                    InitialDirectory = mParameterDirectory
                };

                if (saveFileDlg.ShowDialog() != DialogResult.OK)
                { return; }

                ShowMessage(DateTime.Now, CustomMessage.NOTE,
                    LanguageService.GetLanguageString("Export parameters..."));
                ParameterScheme pScheme = new ParameterScheme();

                foreach (KeyValuePair<string, ControlBase> p in mControls)
                {
                    // The return value is ignored, so this merge relies on pScheme.Parameters
                    // being filled in place.
                    MergeDictionary(pScheme.Parameters, p.Value.ExportParameters());
                }

                pScheme.SaveScheme(saveFileDlg.FileName);
                ShowMessage(DateTime.Now, CustomMessage.NOTE,
                    LanguageService.GetLanguageString("Export parameters successfully!"));
            }
            catch
            {
                ShowMessage(DateTime.Now, CustomMessage.ERROR,
                     LanguageService.GetLanguageString("Export parameters failed!"));
            }
        }

        private void toolStripButtonOpenProject_Click(object sender, EventArgs e)
        {
            // Loading a project goes through LoadScheme, which keeps the current panels if the
            // file has no groups.
            OpenFileDialog openFileDlg = new OpenFileDialog()
            {
                Filter = "(.xml)|*.xml",
                InitialDirectory = mProjectDirectory
            };

            if (openFileDlg.ShowDialog() != DialogResult.OK)
            { return; }

            LoadScheme(openFileDlg.FileName);
        }

        private void toolStripButtonUpgrade_Click(object sender, EventArgs e)
        {
            if (mUpgradeForm == null)
            { return; }

            // The YMODEM protocol is active on the shared port only while the upgrade dialog is
            // open. The DTU protocol is put back once the modal ShowDialog returns.
            mComm.CommProtocol = mUpgradeProtocol;
            mUpgradeForm.ShowDialog();
            mComm.CommProtocol = mDTUProtocol;
        }

        /// <summary>
        /// Owns designer components such as timerDateTime, so Dispose releases them along with the
        /// form.
        /// </summary>
        private IContainer components = null;
        private ToolStrip toolStripMain;
        private ToolStripButton toolStripButtonPort;
        private ToolStripSeparator toolStripSeparator1;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private ListView listViewLog;
        private ColumnHeader columnHeaderTime;
        private ColumnHeader columnHeaderType;
        private ColumnHeader columnHeaderMsg;
        private ListBox listBoxGroup;
        private StatusStrip statusStripStatus;
        private ToolStripProgressBar toolStripProgressBarProcess;
        private Panel panelShow;
        private ToolStripStatusLabel toolStripStatusLabelSpace;
        private ToolStripButton toolStripButtonOpen;
        private ToolStripButton toolStripButtonClose;
        private ToolStripStatusLabel toolStripStatusLabelPort;
        private ToolStripButton toolStripButtonClearLog;
        private ToolStripButton toolStripButtonIntoSetup;
        private ToolStripButton toolStripButtonReadAll;
        private ToolStripButton toolStripButtonWrite;
        private ToolStripButton toolStripButtonSendCmd;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripButtonCalculator;
        private ToolStripButton toolStripButtonNoteBook;
        private ToolStripLabel toolStripLabelDateTime;
        private System.Windows.Forms.Timer timerDateTime;
        private ToolStripButton toolStripButtonAbout;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripButtonImportParameters;
        private ToolStripButton toolStripButtonExportParameters;
        private ToolStripButton toolStripButtonLoadProject;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton toolStripButtonUpgrade;

        /// <summary>
        /// Standard designer Dispose. It disposes the components container before the base form
        /// cleans up its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a toolbar across the top, and below it a horizontal split with the
        /// group list and panelShow side by side above the log list and status strip. It also wires
        /// each button's Click handler, the list events, the 1000 ms clock timer and the form's
        /// Load and FormClosed handlers.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormMain));
            toolStripMain = new ToolStrip();
            toolStripButtonLoadProject = new ToolStripButton();
            toolStripSeparator5 = new ToolStripSeparator();
            toolStripButtonPort = new ToolStripButton();
            toolStripButtonOpen = new ToolStripButton();
            toolStripButtonClose = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            toolStripButtonIntoSetup = new ToolStripButton();
            toolStripButtonReadAll = new ToolStripButton();
            toolStripButtonWrite = new ToolStripButton();
            toolStripButtonSendCmd = new ToolStripButton();
            toolStripButtonUpgrade = new ToolStripButton();
            toolStripSeparator4 = new ToolStripSeparator();
            toolStripButtonImportParameters = new ToolStripButton();
            toolStripButtonExportParameters = new ToolStripButton();
            toolStripSeparator3 = new ToolStripSeparator();
            toolStripButtonClearLog = new ToolStripButton();
            toolStripButtonCalculator = new ToolStripButton();
            toolStripButtonNoteBook = new ToolStripButton();
            toolStripSeparator2 = new ToolStripSeparator();
            toolStripButtonAbout = new ToolStripButton();
            toolStripLabelDateTime = new ToolStripLabel();
            splitContainer1 = new SplitContainer();
            splitContainer2 = new SplitContainer();
            listBoxGroup = new ListBox();
            panelShow = new Panel();
            listViewLog = new ListView();
            columnHeaderTime = new ColumnHeader();
            columnHeaderType = new ColumnHeader();
            columnHeaderMsg = new ColumnHeader();
            statusStripStatus = new StatusStrip();
            toolStripStatusLabelPort = new ToolStripStatusLabel();
            toolStripStatusLabelSpace = new ToolStripStatusLabel();
            toolStripProgressBarProcess = new ToolStripProgressBar();
            timerDateTime = new System.Windows.Forms.Timer(components);
            toolStripMain.SuspendLayout();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            statusStripStatus.SuspendLayout();
            SuspendLayout();
            //
            // toolStripMain
            //
            toolStripMain.BackColor = SystemColors.Control;
            toolStripMain.BackgroundImage = (Image)resources.GetObject("toolStripMain.BackgroundImage");
            toolStripMain.ImageScalingSize = new Size(32, 32);
            toolStripMain.Items.AddRange(new ToolStripItem[] {
                toolStripButtonLoadProject,
                toolStripSeparator5,
                toolStripButtonPort,
                toolStripButtonOpen,
                toolStripButtonClose,
                toolStripSeparator1,
                toolStripButtonIntoSetup,
                toolStripButtonReadAll,
                toolStripButtonWrite,
                toolStripButtonSendCmd,
                toolStripButtonUpgrade,
                toolStripSeparator4,
                toolStripButtonImportParameters,
                toolStripButtonExportParameters,
                toolStripSeparator3,
                toolStripButtonClearLog,
                toolStripButtonCalculator,
                toolStripButtonNoteBook,
                toolStripSeparator2,
                toolStripButtonAbout,
                toolStripLabelDateTime});
            toolStripMain.Location = new Point(0, 0);
            toolStripMain.Name = "toolStripMain";
            toolStripMain.Size = new Size(1325, 72);
            toolStripMain.TabIndex = 1;
            //
            // toolStripButtonLoadProject
            //
            toolStripButtonLoadProject.AutoToolTip = false;
            toolStripButtonLoadProject.Image = (Image)resources.GetObject("toolStripButtonLoadProject.Image");
            toolStripButtonLoadProject.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonLoadProject.ImageTransparentColor = Color.Magenta;
            toolStripButtonLoadProject.Name = "toolStripButtonLoadProject";
            toolStripButtonLoadProject.Size = new Size(85, 69);
            toolStripButtonLoadProject.Text = "Load Project";
            toolStripButtonLoadProject.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonLoadProject.ToolTipText = "Load Project";
            toolStripButtonLoadProject.Click += toolStripButtonOpenProject_Click;
            //
            // toolStripSeparator5
            //
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new Size(6, 72);
            //
            // toolStripButtonPort
            //
            toolStripButtonPort.AutoToolTip = false;
            toolStripButtonPort.Image = (Image)resources.GetObject("toolStripButtonPort.Image");
            toolStripButtonPort.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonPort.ImageTransparentColor = Color.Magenta;
            toolStripButtonPort.Name = "toolStripButtonPort";
            toolStripButtonPort.Size = new Size(86, 69);
            toolStripButtonPort.Text = "Port Settings";
            toolStripButtonPort.TextAlign = ContentAlignment.BottomCenter;
            toolStripButtonPort.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonPort.ToolTipText = "Port Settings";
            toolStripButtonPort.Click += ToolStripButtonPort_Click;
            //
            // toolStripButtonOpen
            //
            toolStripButtonOpen.AutoToolTip = false;
            toolStripButtonOpen.Image = (Image)resources.GetObject("toolStripButtonOpen.Image");
            toolStripButtonOpen.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonOpen.ImageTransparentColor = Color.Magenta;
            toolStripButtonOpen.Name = "toolStripButtonOpen";
            toolStripButtonOpen.Size = new Size(72, 69);
            toolStripButtonOpen.Text = "Open Port";
            toolStripButtonOpen.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonOpen.ToolTipText = "Open Port";
            toolStripButtonOpen.Click += ToolStripButtonOpen_Click;
            //
            // toolStripButtonClose
            //
            toolStripButtonClose.AutoToolTip = false;
            toolStripButtonClose.Image = (Image)resources.GetObject("toolStripButtonClose.Image");
            toolStripButtonClose.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonClose.ImageTransparentColor = Color.Magenta;
            toolStripButtonClose.Name = "toolStripButtonClose";
            toolStripButtonClose.Size = new Size(72, 69);
            toolStripButtonClose.Text = "Close Port";
            toolStripButtonClose.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonClose.ToolTipText = "Close Port";
            toolStripButtonClose.Click += ToolStripButtonClose_Click;
            //
            // toolStripSeparator1
            //
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(6, 72);
            //
            // toolStripButtonIntoSetup
            //
            toolStripButtonIntoSetup.AutoToolTip = false;
            toolStripButtonIntoSetup.Image = (Image)resources.GetObject("toolStripButtonIntoSetup.Image");
            toolStripButtonIntoSetup.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonIntoSetup.ImageTransparentColor = Color.Magenta;
            toolStripButtonIntoSetup.Name = "toolStripButtonIntoSetup";
            toolStripButtonIntoSetup.Size = new Size(72, 69);
            toolStripButtonIntoSetup.Text = "Into Setup";
            toolStripButtonIntoSetup.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonIntoSetup.ToolTipText = "Into Setup";
            toolStripButtonIntoSetup.Click += ToolStripButtonIntoSetup_Click;
            //
            // toolStripButtonReadAll
            //
            toolStripButtonReadAll.AutoToolTip = false;
            toolStripButtonReadAll.Image = (Image)resources.GetObject("toolStripButtonReadAll.Image");
            toolStripButtonReadAll.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonReadAll.ImageTransparentColor = Color.Magenta;
            toolStripButtonReadAll.Name = "toolStripButtonReadAll";
            toolStripButtonReadAll.Size = new Size(112, 69);
            toolStripButtonReadAll.Text = "Read Parameters";
            toolStripButtonReadAll.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonReadAll.ToolTipText = "Read Parameters";
            toolStripButtonReadAll.Click += ToolStripButtonReadAll_Click;
            //
            // toolStripButtonWrite
            //
            toolStripButtonWrite.AutoToolTip = false;
            toolStripButtonWrite.Image = (Image)resources.GetObject("toolStripButtonWrite.Image");
            toolStripButtonWrite.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonWrite.ImageTransparentColor = Color.Magenta;
            toolStripButtonWrite.Name = "toolStripButtonWrite";
            toolStripButtonWrite.Size = new Size(109, 69);
            toolStripButtonWrite.Text = "Save Parameters";
            toolStripButtonWrite.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonWrite.ToolTipText = "Save Parameters";
            toolStripButtonWrite.Click += ToolStripButtonWrite_Click;
            //
            // toolStripButtonSendCmd
            //
            toolStripButtonSendCmd.AutoToolTip = false;
            toolStripButtonSendCmd.Image = (Image)resources.GetObject("toolStripButtonSendCmd.Image");
            toolStripButtonSendCmd.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonSendCmd.ImageTransparentColor = Color.Magenta;
            toolStripButtonSendCmd.Name = "toolStripButtonSendCmd";
            toolStripButtonSendCmd.Size = new Size(72, 69);
            toolStripButtonSendCmd.Text = "Send Cmd";
            toolStripButtonSendCmd.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonSendCmd.ToolTipText = "Send Cmd";
            toolStripButtonSendCmd.Click += ToolStripButtonSendCmd_Click;
            //
            // toolStripButtonUpgrade
            //
            toolStripButtonUpgrade.AutoToolTip = false;
            toolStripButtonUpgrade.Image = (Image)resources.GetObject("toolStripButtonUpgrade.Image");
            toolStripButtonUpgrade.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonUpgrade.ImageTransparentColor = Color.Magenta;
            toolStripButtonUpgrade.Name = "toolStripButtonUpgrade";
            toolStripButtonUpgrade.Size = new Size(93, 69);
            toolStripButtonUpgrade.Text = "DTU Upgrade";
            toolStripButtonUpgrade.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonUpgrade.ToolTipText = "DTU Upgrade";
            toolStripButtonUpgrade.Click += toolStripButtonUpgrade_Click;
            //
            // toolStripSeparator4
            //
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(6, 72);
            //
            // toolStripButtonImportParameters
            //
            toolStripButtonImportParameters.AutoToolTip = false;
            toolStripButtonImportParameters.Image = (Image)resources.GetObject("toolStripButtonImportParameters.Image");
            toolStripButtonImportParameters.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonImportParameters.ImageTransparentColor = Color.Magenta;
            toolStripButtonImportParameters.Name = "toolStripButtonImportParameters";
            toolStripButtonImportParameters.Size = new Size(122, 69);
            toolStripButtonImportParameters.Text = "Import Parameters";
            toolStripButtonImportParameters.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonImportParameters.ToolTipText = "Import Parameters";
            toolStripButtonImportParameters.Click += toolStripButtonImportParameters_Click;
            //
            // toolStripButtonExportParameters
            //
            toolStripButtonExportParameters.AutoToolTip = false;
            toolStripButtonExportParameters.Image = (Image)resources.GetObject("toolStripButtonExportParameters.Image");
            toolStripButtonExportParameters.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonExportParameters.ImageTransparentColor = Color.Magenta;
            toolStripButtonExportParameters.Name = "toolStripButtonExportParameters";
            toolStripButtonExportParameters.Size = new Size(120, 69);
            toolStripButtonExportParameters.Text = "Export Parameters";
            toolStripButtonExportParameters.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonExportParameters.ToolTipText = "Export Parameters";
            toolStripButtonExportParameters.Click += toolStripButtonExportParameters_Click;
            //
            // toolStripSeparator3
            //
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(6, 72);
            //
            // toolStripButtonClearLog
            //
            toolStripButtonClearLog.AutoToolTip = false;
            toolStripButtonClearLog.Image = (Image)resources.GetObject("toolStripButtonClearLog.Image");
            toolStripButtonClearLog.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonClearLog.ImageTransparentColor = Color.Magenta;
            toolStripButtonClearLog.Name = "toolStripButtonClearLog";
            toolStripButtonClearLog.Size = new Size(68, 69);
            toolStripButtonClearLog.Text = "Clear Log";
            toolStripButtonClearLog.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonClearLog.ToolTipText = "Clear Log";
            toolStripButtonClearLog.Click += ToolStripButtonClearLog_Click;
            //
            // toolStripButtonCalculator
            //
            toolStripButtonCalculator.AutoToolTip = false;
            toolStripButtonCalculator.Image = (Image)resources.GetObject("toolStripButtonCalculator.Image");
            toolStripButtonCalculator.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonCalculator.ImageTransparentColor = Color.Magenta;
            toolStripButtonCalculator.Name = "toolStripButtonCalculator";
            toolStripButtonCalculator.Size = new Size(70, 69);
            toolStripButtonCalculator.Text = "Calculator";
            toolStripButtonCalculator.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonCalculator.ToolTipText = "Calculator";
            toolStripButtonCalculator.Click += toolStripButtonCalculator_Click;
            //
            // toolStripButtonNoteBook
            //
            toolStripButtonNoteBook.AutoToolTip = false;
            toolStripButtonNoteBook.Image = (Image)resources.GetObject("toolStripButtonNoteBook.Image");
            toolStripButtonNoteBook.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonNoteBook.ImageTransparentColor = Color.Magenta;
            toolStripButtonNoteBook.Name = "toolStripButtonNoteBook";
            toolStripButtonNoteBook.Size = new Size(72, 69);
            toolStripButtonNoteBook.Text = "NoteBook";
            toolStripButtonNoteBook.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonNoteBook.ToolTipText = "NoteBook";
            toolStripButtonNoteBook.Click += toolStripButtonNoteBook_Click;
            //
            // toolStripSeparator2
            //
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(6, 72);
            //
            // toolStripButtonAbout
            //
            toolStripButtonAbout.AutoToolTip = false;
            toolStripButtonAbout.Image = (Image)resources.GetObject("toolStripButtonAbout.Image");
            toolStripButtonAbout.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonAbout.ImageTransparentColor = Color.Magenta;
            toolStripButtonAbout.Name = "toolStripButtonAbout";
            toolStripButtonAbout.Size = new Size(52, 69);
            toolStripButtonAbout.Text = "About";
            toolStripButtonAbout.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButtonAbout.ToolTipText = "About";
            toolStripButtonAbout.Click += toolStripButtonAbout_Click;
            //
            // toolStripLabelDateTime
            //
            toolStripLabelDateTime.Alignment = ToolStripItemAlignment.Right;
            toolStripLabelDateTime.Font = new Font("Microsoft YaHei UI", 21.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            toolStripLabelDateTime.Name = "toolStripLabelDateTime";
            toolStripLabelDateTime.Size = new Size(0, 69);
            toolStripLabelDateTime.TextAlign = ContentAlignment.MiddleLeft;
            //
            // splitContainer1
            //
            splitContainer1.BackColor = SystemColors.Control;
            splitContainer1.BorderStyle = BorderStyle.Fixed3D;
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 72);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            splitContainer1.Panel1.Controls.Add(splitContainer2);
            splitContainer1.Panel2.Controls.Add(listViewLog);
            splitContainer1.Panel2.Controls.Add(statusStripStatus);
            splitContainer1.Size = new Size(1325, 703);
            splitContainer1.SplitterDistance = 504;
            splitContainer1.TabIndex = 3;
            //
            // splitContainer2
            //
            splitContainer2.BorderStyle = BorderStyle.Fixed3D;
            splitContainer2.Dock = DockStyle.Fill;
            splitContainer2.Location = new Point(0, 0);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Panel1.Controls.Add(listBoxGroup);
            splitContainer2.Panel2.Controls.Add(panelShow);
            splitContainer2.Size = new Size(1325, 504);
            splitContainer2.SplitterDistance = 211;
            splitContainer2.TabIndex = 0;
            //
            // listBoxGroup
            //
            listBoxGroup.BorderStyle = BorderStyle.None;
            listBoxGroup.Dock = DockStyle.Fill;
            listBoxGroup.FormattingEnabled = true;
            listBoxGroup.IntegralHeight = false;
            listBoxGroup.ItemHeight = 21;
            listBoxGroup.Location = new Point(0, 0);
            listBoxGroup.Name = "listBoxGroup";
            listBoxGroup.Size = new Size(207, 500);
            listBoxGroup.TabIndex = 0;
            listBoxGroup.SelectedIndexChanged += ListBoxGroup_SelectedIndexChanged;
            //
            // panelShow
            //
            panelShow.BackColor = Color.White;
            panelShow.Dock = DockStyle.Fill;
            panelShow.Location = new Point(0, 0);
            panelShow.Name = "panelShow";
            panelShow.Padding = new Padding(3);
            panelShow.Size = new Size(1106, 500);
            panelShow.TabIndex = 0;
            //
            // listViewLog
            //
            listViewLog.BackColor = Color.White;
            listViewLog.BackgroundImageTiled = true;
            listViewLog.BorderStyle = BorderStyle.None;
            listViewLog.Columns.AddRange(new ColumnHeader[] {
                columnHeaderTime,
                columnHeaderType,
                columnHeaderMsg});
            listViewLog.Dock = DockStyle.Fill;
            listViewLog.FullRowSelect = true;
            listViewLog.GridLines = true;
            listViewLog.HideSelection = false;
            listViewLog.Location = new Point(0, 0);
            listViewLog.Name = "listViewLog";
            listViewLog.Size = new Size(1321, 169);
            listViewLog.TabIndex = 0;
            listViewLog.UseCompatibleStateImageBehavior = false;
            listViewLog.View = View.Details;
            listViewLog.DoubleClick += ListViewLog_DoubleClick;
            //
            // columnHeaderTime
            //
            columnHeaderTime.Text = "Date Time";
            columnHeaderTime.Width = 200;
            //
            // columnHeaderType
            //
            columnHeaderType.Text = "Type";
            columnHeaderType.Width = 120;
            //
            // columnHeaderMsg
            //
            columnHeaderMsg.Text = "Message";
            columnHeaderMsg.Width = 1000;
            //
            // statusStripStatus
            //
            statusStripStatus.Items.AddRange(new ToolStripItem[] {
                toolStripStatusLabelPort,
                toolStripStatusLabelSpace,
                toolStripProgressBarProcess});
            statusStripStatus.Location = new Point(0, 169);
            statusStripStatus.Name = "statusStripStatus";
            statusStripStatus.Size = new Size(1321, 22);
            statusStripStatus.TabIndex = 1;
            //
            // toolStripStatusLabelPort
            //
            toolStripStatusLabelPort.Name = "toolStripStatusLabelPort";
            toolStripStatusLabelPort.Size = new Size(32, 17);
            toolStripStatusLabelPort.Text = "Port";
            //
            // toolStripStatusLabelSpace
            //
            toolStripStatusLabelSpace.Name = "toolStripStatusLabelSpace";
            toolStripStatusLabelSpace.Size = new Size(1072, 17);
            toolStripStatusLabelSpace.Spring = true;
            //
            // toolStripProgressBarProcess
            //
            toolStripProgressBarProcess.Alignment = ToolStripItemAlignment.Right;
            toolStripProgressBarProcess.Name = "toolStripProgressBarProcess";
            toolStripProgressBarProcess.Size = new Size(200, 16);
            //
            // timerDateTime
            //
            timerDateTime.Enabled = true;
            timerDateTime.Interval = 1000;
            timerDateTime.Tick += timerDateTime_Tick;
            //
            // FormMain
            //
            AutoScaleDimensions = new SizeF(10F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1325, 775);
            Controls.Add(splitContainer1);
            Controls.Add(toolStripMain);
            Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(5);
            Name = "FormMain";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "DTU Tool";
            FormClosed += FormMain_FormClosed;
            Load += FormMain_Load;
            toolStripMain.ResumeLayout(false);
            toolStripMain.PerformLayout();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.Panel2.PerformLayout();
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            statusStripStatus.ResumeLayout(false);
            statusStripStatus.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
