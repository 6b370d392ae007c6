/*
 * Hosts a settings tree on the left and a panel on the right. Selecting a tree entry closes the
 * form currently in the panel and embeds a new one, picked by the entry's path and, for some
 * entries, by the detected chip name. The form owns one shared `pub` object (`mypub`) holding the
 * serial port, its buffers and the detected chip (`isp`), and hands that same reference to every
 * tool window it opens, so all of them share one port. On load, and again after the port settings
 * change, it configures the port, runs chip detection and shows the result in the status bar. Long
 * transfers run on background threads that receive the status label, progress bar and this form
 * for progress reporting.
 */
using System;
using System.Windows.Forms;
using pubfunc;
using System.Xml;

namespace tools
{
    public partial class Normal : Form
    {
        /// <summary>
        /// The one shared port-and-chip state for the whole program. Child windows get this
        /// reference, not a copy, so a port reopened or a chip re-detected here is seen by all of
        /// them.
        /// </summary>
        public pub mypub = new pub();
        public XmlDocument doc = new XmlDocument();
        public string filepath = "xml_for_client.xml";
        
        public string ver="";

        /// <summary>
        /// Sets the skin file after InitializeComponent, which leaves it null. Then replaces the
        /// designer's fixed caption with one built from the running assembly's version and
        /// description.
        /// </summary>
        public Normal()
        {
            InitializeComponent();
            this.skinEngine1.SkinFile = "DiamondBlue.ssk";
            System.Reflection.AssemblyName assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            string version = assemblyName.Version.ToString();
            object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false);
            // Requires the assembly to carry an AssemblyDescriptionAttribute. If it has none, the
            // array is empty, indexing it throws, and the form cannot be constructed.
            System.Reflection.AssemblyDescriptionAttribute description = (System.Reflection.AssemblyDescriptionAttribute)attributes[0];
            this.Text = "CoolView_Core-" + version + "_release(" + description.Description + ")";
        }

        /// <summary>
        /// Runs once when the form first loads. The port is configured before detection, because
        /// detect_isp talks over that port.
        /// </summary>
        private void Normal_Load(object sender, EventArgs e)
        {
            mypub.set_port();
            mypub.detect_isp();

            // The designer defaults already show the no-chip text and the red icon, so only the
            // success case needs to change them here.
            if (mypub.isp!=null)
            {
                this.toolStripStatusLabel_isp.Text = "检测到芯片：" + mypub.isp.ispCode;
                this.toolStripStatusLabel2.Image = global::CoolView.Properties.Resources.green;
            }
            // With ShowHelp on and a namespace set, pressing F1 on this form opens help.chm. The
            // 帮助 menu item relies on this too.
            helpProvider1.SetShowHelp(this, true);
            helpProvider1.HelpNamespace = "help.chm";
        }

        /// <summary>
        /// Routes a tree selection to a panel form. The key is the parent's text joined directly to
        /// the node's text. For example, "常规" under "自动曝光控制" gives "自动曝光控制常规", while a top-level
        /// leaf such as "图像增强" uses its own text.
        /// </summary>
        private void treeView_setting_AfterSelect_1(object sender, TreeViewEventArgs e)
        {

            try
            {
                // Top-level entries that have children (the group headers) are skipped, so
                // clicking one leaves the panel unchanged.
                if (e.Node.Parent != null || e.Node.Nodes.Count == 0)
                {
                    string key;
                    if (e.Node.Parent != null)
                        key = e.Node.Parent.Text + e.Node.Text;
                    else
                        key = e.Node.Text;


                    // Keys with no case, such as the top-level "总控制", fall to default and leave
                    // the current panel form in place.
                    switch (key)
                    {
                        case "自动曝光控制常规":
                            // Closing disposes the old form, which also removes it from the panel,
                            // so the panel holds at most one form. The cast means everything
                            // placed in panel1 must be a Form.
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            Form aec = new FH51E.AEC();
                            // TopLevel must be false before Parent is set, because a top-level
                            // form cannot be added as a child control.
                            aec.TopLevel = false;
                            aec.Parent = this.panel1;
                            aec.Show();
                            break;


                        case "自动曝光控制高级":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            Form aec_adv = new FH51E.AEC_adv();
                            aec_adv.TopLevel = false;
                            aec_adv.Parent = this.panel1;
                            aec_adv.Show();
                            break;

                        case "自动白平衡控制常规":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            // With no chip detected mypub.isp is null, and like a chip name other
                            // than "51e" that leaves the panel empty.
                            if (mypub.isp?.ispName == "51e")
                            {
                                Form awb = new FH51E.AWB();
                                awb.TopLevel = false;
                                awb.Parent = this.panel1;
                                awb.Show();
                            }
                            break;

                        case "自动白平衡控制高级":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            if (mypub.isp?.ispName == "51e")
                            {
                                Form awb_adv = new FH51E.AWB_adv();
                                awb_adv.TopLevel = false;
                                awb_adv.Parent = this.panel1;
                                awb_adv.Show();
                            }
                            else if (mypub.isp?.ispName == "52")
                            {
                                // This chip's form gets the shared mypub before Show, so it talks
                                // over the same port and buffers as the main window.
                                VALTEVIO.AWB_adv awb_adv = new VALTEVIO.AWB_adv();
                                awb_adv.TopLevel = false;
                                awb_adv.Parent = this.panel1;
                                awb_adv.mypub = this.mypub;
                                awb_adv.Show();
                            }


                            break;

                        case "色彩校正日光下色彩校正":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            // Same chip split as the advanced AWB entry. With no chip, or any
                            // other name, the panel is left empty after the old form is closed.
                            if (mypub.isp?.ispName == "51e")
                            {
                                Form ccm_l = new FH51E.CCM_L();
                                ccm_l.TopLevel = false;
                                ccm_l.Parent = this.panel1;
                                ccm_l.Show();
                            }
                            else if (mypub.isp?.ispName == "52")
                            {
                                // For chip "52", both color-correction entries open the same CCM
                                // form.
                                VALTEVIO.CCM ccm = new VALTEVIO.CCM();
                                ccm.TopLevel = false;
                                ccm.Parent = this.panel1;
                                ccm.mypub = this.mypub;
                                ccm.Show();
                            }
                            break;

                        case "色彩校正钨丝灯下色彩校正":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            if (mypub.isp?.ispName == "51e")
                            {
                                Form ccm_r = new FH51E.CCM_R();
                                ccm_r.TopLevel = false;
                                ccm_r.Parent = this.panel1;
                                ccm_r.Show();
                            }
                            else if (mypub.isp?.ispName == "52")
                            {
                                VALTEVIO.CCM ccm = new VALTEVIO.CCM();
                                ccm.TopLevel = false;
                                ccm.Parent = this.panel1;
                                ccm.mypub = this.mypub;
                                ccm.Show();
                            }
                            break;

                        // This entry and the ones below create their form without checking the
                        // chip name, so they open even when no chip was detected.
                        case "图像增强":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            Form IE = new FH51E.IE();
                            IE.TopLevel = false;
                            IE.Parent = this.panel1;
                            IE.Show();
                            break;

                        case "数字降噪":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            Form NR = new FH51E.NR();
                            NR.TopLevel = false;
                            NR.Parent = this.panel1;
                            NR.Show();
                            break;

                        case "高级功能常规":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            Form ADV = new FH51E.ADV();
                            ADV.TopLevel = false;
                            ADV.Parent = this.panel1;
                            ADV.Show();
                            break;

                        case "图像锐化":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            Form SP = new FH51E.SP();
                            SP.TopLevel = false;
                            SP.Parent = this.panel1;
                            SP.Show();
                            break;

                        case "高级功能红外/夜晚模式":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            Form ADV_INM = new FH51E.ADV_INM();
                            ADV_INM.TopLevel = false;
                            ADV_INM.Parent = this.panel1;
                            ADV_INM.Show();
                            break;

                        case "高级功能自动锐化调整":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            Form ADV_SPA = new FH51E.ADV_SPA();
                            ADV_SPA.TopLevel = false;
                            ADV_SPA.Parent = this.panel1;
                            ADV_SPA.Show();
                            break;

                        case "高级功能自动色彩抑制":
                            if (this.panel1.Controls.Count > 0)
                                ((Form)this.panel1.Controls[0]).Close();

                            Form CSA = new FH51E.CSA();
                            CSA.TopLevel = false;
                            CSA.Parent = this.panel1;
                            CSA.Show();
                            break;

                        default:
                            break;
                    }

                   
                }
            }

            catch (Exception ex)
            {
                // Reports any exception thrown while closing or building a panel form, adding the
                // port's configured read timeout in milliseconds.
                MessageBox.Show(ex.Message+" : "+ mypub.uart.ReadTimeout + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Shutting down the main window ends the whole application.
        /// </summary>
        private void Normal_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The closing flag is raised before the port is closed, the same order the port toggle
            // uses.
            mypub.closing = true;
            mypub.uart.Close();
            try
            {
                base.Dispose();
                if (mypub.uart.IsOpen)
                    mypub.uart.BaseStream.Close();
                // Environment.Exit ends the process, taking the modeless tool windows and any
                // transfer threads still running with it.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Everything below runs only when the port dialog returns OK; cancelling leaves the port
        /// and status untouched.
        /// </summary>
        private void setPortToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            Setport setport = new Setport();
            setport.mypub = this.mypub;
            if (setport.ShowDialog() == DialogResult.OK)
            {
                // Both receive buffers are emptied before reconfiguring, so bytes received under
                // the old settings are not mixed into the new session.
                mypub.uartBuffer.Clear();
                mypub.uartReceivedData.Clear();
                mypub.set_port();
                mypub.detect_isp();
                if (mypub.isp!=null)
                {
                    this.toolStripStatusLabel_isp.Text = "检测到芯片：" + mypub.isp.ispCode;
                    this.toolStripStatusLabel2.Image = global::CoolView.Properties.Resources.green;
                }

                else
                {
                    this.toolStripStatusLabel_isp.Text = "没有检测到芯片";
                    this.toolStripStatusLabel2.Image = global::CoolView.Properties.Resources.red;
                }
            }
        }

        private void wIFIToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shown modally and without mypub, so it does not touch the shared port state.
            CoolView.Setwifi set_wifi=new CoolView.Setwifi ();
            set_wifi.ShowDialog();

        }

        private void sensorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // `opened` is read as a static member of the window class. While it is true, only a
            // warning appears and no second window is created. The other guarded tool windows
            // below follow the same pattern.
            if (Sensor.opened == false)
            {
                Sensor sensor = new Sensor();
                sensor.mypub = this.mypub;
                sensor.Show();
            }
            else
                MessageBox.Show("该窗口已打开", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

        }

        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Sends the command through op_port. An exception during the exchange goes to the
                // catch below.
                string response = mypub.op_port("75", 0);
                if (response == "ee")
                {
                }
            }
            catch (Exception ex)
            {
                // Shown with the configured read timeout so a timeout message carries the wait
                // that was allowed.
                MessageBox.Show(ex.Message + " : " + mypub.uart.ReadTimeout + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Starts a firmware write. All port state is cleared first: history, both receive buffers,
        /// the sent log and the print-info store.
        /// </summary>
        private void 固件升级ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            mypub.uartHistory.Clear();
            mypub.uartBuffer.Clear();
            mypub.uartReceivedData.Clear();
            mypub.uartSent.Clear();
            // The print-info store is cleared while holding its lock, so other code that locks the
            // same object never sees it half-cleared.
            lock (mypub.uartPrintInfo) mypub.uartPrintInfo.Clear();
            if (mypub.isp == null)
            {
                MessageBox.Show("没有找到符合的芯片", "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Chip "51e" is written through write_e2; chips "52" and "61" go through write_flash
            // with the chip's own flash buffer address.
            if (mypub.isp.ispName == "51e")
            {
                System.Threading.ThreadStart pstart = new System.Threading.ThreadStart(
                () => { mypub.write_e2(16, "10003f00", this.toolStripStatusLabel_prog, this.toolStripProgressBar1, this); });
                System.Threading.Thread thread = new System.Threading.Thread(pstart);
                // A background thread keeps the UI responsive during the transfer and does not
                // keep the process alive on exit.
                thread.IsBackground = true;
                // The apartment state must be set before Start; it cannot be changed once the
                // thread runs.
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
            }

            else if (mypub.isp.ispName == "52"||mypub.isp.ispName=="61")
            {
                System.Threading.ThreadStart pstart = new System.Threading.ThreadStart(
                () => { mypub.write_flash(4096, "00000000", mypub.isp.flashBufferAddress, this.toolStripStatusLabel_prog, this.toolStripProgressBar1, this); });
                System.Threading.Thread thread = new System.Threading.Thread(pstart);
                thread.IsBackground = true;
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
            }

            else
            {
                MessageBox.Show("没有找到符合的芯片", "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Reads firmware back from the chip. Unlike the write path, only the two receive buffers
        /// are cleared; the history and sent log are kept.
        /// </summary>
        private void 导出固件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            mypub.uartBuffer.Clear();
            mypub.uartReceivedData.Clear();
            if (mypub.isp == null)
            {
                MessageBox.Show("没有找到符合的芯片", "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Same chip split as the write: "51e" is read with read_e2, and "52" or "61" with
            // read_flash using the chip's flash buffer address.
            if (mypub.isp.ispName == "51e")
            {
                System.Threading.ThreadStart pstart = new System.Threading.ThreadStart(
                () => { mypub.read_e2(8192, 16, "10003f00", this.toolStripStatusLabel_prog, this.toolStripProgressBar1, this); });
                System.Threading.Thread thread = new System.Threading.Thread(pstart);
                thread.IsBackground = true;
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
            }

            else if (mypub.isp.ispName == "52" || mypub.isp.ispName == "61")
            {
                System.Threading.ThreadStart pstart = new System.Threading.ThreadStart(
                () => { mypub.read_flash(819200, 4096, "0", mypub.isp.flashBufferAddress, this.toolStripStatusLabel_prog, this.toolStripProgressBar1, this); });
                System.Threading.Thread thread = new System.Threading.Thread(pstart);
                thread.IsBackground = true;
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
            }

            else
            {
                MessageBox.Show("没有找到符合的芯片", "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        private void 高级模式ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
        }

        private void 版本ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opened modally, so the main window waits until it is closed.
            About about = new About();
            about.ShowDialog();
        }

        private void 驱动写入ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A null isp means no chip answered; the ispName checks below need one.
            if (mypub.isp == null)
            {
                MessageBox.Show("没有找到符合的芯片", "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Only "51e" (drv2e2 with 390) and "52" (drv2flash) are handled here. Chip "61",
            // accepted by the firmware upgrade and export paths, gets the no-chip warning instead.
            if (mypub.isp.ispName == "51e")
            {
            // Runs on the UI thread, unlike the firmware transfers, so the window does not respond
            // until the call returns.
            mypub.drv2e2(390);
            }

            else if (mypub.isp.ispName == "52")
            {
                mypub.drv2flash();
            }

            else
            {
                MessageBox.Show("没有找到符合的芯片", "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void gammaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Gamma.opened == false)
            {
                Gamma gamma = new Gamma();
                gamma.mypub = this.mypub;
                gamma.Show();
            }
            else
                MessageBox.Show("该窗口已打开", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void 帮助ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Sends an F1 keystroke rather than opening the help file directly, so the
            // HelpProvider set up in Normal_Load handles it.
            SendKeys.Send("{F1}");
        }

        private void 数据统计ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Stat.opened == false)
            {
                Stat stat= new Stat();
                stat.mypub = this.mypub;
                stat.Show();
            }
            else
                MessageBox.Show("该窗口已打开", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void dCI控制ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CoolView.DCI.opened == false)
            {
                CoolView.DCI dci = new CoolView.DCI();
                dci.mypub = this.mypub;
                dci.Show();
            }
            else
                MessageBox.Show("该窗口已打开", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void controlPadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CoolView.ControlPanel.opened == false)
            {
                CoolView.ControlPanel controlpanel = new CoolView.ControlPanel();
                controlpanel.mypub = this.mypub;
                controlpanel.Show();
            }
            else
                MessageBox.Show("该窗口已打开", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void printInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CoolView.Info.opened == false)
            {
                CoolView.Info info = new CoolView.Info();
                info.mypub = this.mypub;
                info.Show();
            }
            else
                MessageBox.Show("该窗口已打开", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Toggles the port. The menu text set on hover tells the user which action a click will
        /// take.
        /// </summary>
        private void 打开串口ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (mypub.uart.IsOpen)
            {
                // Raises closing, then pumps UI messages until the listening flag drops. DoEvents
                // keeps the UI thread processing messages during the wait, so work the listener
                // needs from this thread is not blocked.
                mypub.closing = true;
                    while (mypub.listening)
                    Application.DoEvents();

                mypub.uart.Close();
                // Buffers are emptied after Close so nothing left from this session is read when
                // the port is opened again.
                mypub.uartBuffer.Clear();
                mypub.uartReceivedData.Clear();
                this.toolStripStatusLabel_isp.Text = "没有检测到芯片";
                this.toolStripStatusLabel2.Image = global::CoolView.Properties.Resources.red;
            }

            else
            {
                
                // The flag is cleared before Open, so data arriving right after opening is not
                // treated as part of a shutdown.
                mypub.closing = false;
                try
                {
                    mypub.uart.Open();
                }
                catch (Exception ex)
                {
                    // A missing port, or one another program holds, stays closed.
                    MessageBox.Show(ex.Message, "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Detection runs only after Open succeeds. When it finds no chip, the status bar
                // is left as it was.
                mypub.detect_isp();
                if (mypub.isp != null)
                {
                    this.toolStripStatusLabel_isp.Text = "检测到芯片：" + mypub.isp.ispCode;
                    this.toolStripStatusLabel2.Image = global::CoolView.Properties.Resources.green;
                }
            }

        }

        /// <summary>
        /// Runs each time the pointer enters the 设置 menu, so the port item reads 关闭串口 while the
        /// port is open and 打开串口 otherwise.
        /// </summary>
        private void uartToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            if (mypub.uart.IsOpen)
            {
                打开串口ToolStripMenuItem.Text = "关闭串口";
            }

            else
            {
                打开串口ToolStripMenuItem.Text = "打开串口";
            }
        }

        private void 软件升级ToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void flash读写ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CoolView.Data.opened == false)
            {
                CoolView.Data data = new CoolView.Data();
                data.mypub = this.mypub;
                data.Show();
            }
            else
                MessageBox.Show("该窗口已打开", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Same chip branches and threading as 固件升级, but only the two receive buffers are cleared
        /// before starting.
        /// </summary>
        private void 正常升级ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            mypub.uartBuffer.Clear();
            mypub.uartReceivedData.Clear();
            if (mypub.isp == null)
            {
                MessageBox.Show("没有找到符合的芯片", "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (mypub.isp.ispName == "51e")
            {
                System.Threading.ThreadStart pstart = new System.Threading.ThreadStart(
                () => { mypub.write_e2(16, "10003f00", this.toolStripStatusLabel_prog, this.toolStripProgressBar1, this); });
                System.Threading.Thread thread = new System.Threading.Thread(pstart);
                thread.IsBackground = true;
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
            }

            else if (mypub.isp.ispName == "52" || mypub.isp.ispName == "61")
            {
                System.Threading.ThreadStart pstart = new System.Threading.ThreadStart(
                () => { mypub.write_flash(4096, "00000000", mypub.isp.flashBufferAddress, this.toolStripStatusLabel_prog, this.toolStripProgressBar1, this); });
                System.Threading.Thread thread = new System.Threading.Thread(pstart);
                thread.IsBackground = true;
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
            }
            else
            {
                MessageBox.Show("没有找到符合的芯片", "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Starts the batch file from load_image, resolved against the current working directory,
        /// which need not be the executable's folder.
        /// </summary>
        private void flashToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(System.Environment.CurrentDirectory + "\\load_image\\double-click.bat", "");
            // Process.Start does not wait for the script to finish, so the user confirms
            // completion here. Answering No writes nothing and leaves the script running.
            if (MessageBox.Show("是否加载完毕？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
            {
                mypub.uartBuffer.Clear();
                mypub.uartReceivedData.Clear();
                // No chip check is made, and a fixed target address is used instead of
                // isp.flashBufferAddress, so this works even when no chip was detected.
                System.Threading.ThreadStart pstart = new System.Threading.ThreadStart(
                () => { mypub.write_flash(4096, "00000000", "c0102000", this.toolStripStatusLabel_prog, this.toolStripProgressBar1, this); });
                System.Threading.Thread thread = new System.Threading.Thread(pstart);
                thread.IsBackground = true;
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
            }
        }

        private void oSD菜单制作ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (OSD.OSD.opened == false)
            {
                OSD.OSD osd = new OSD.OSD();
                osd.mypub = mypub;
                osd.Show();
            }
            else
                MessageBox.Show("该窗口已打开", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Always opens the shared Tool window in offline mode and passes this form as its father,
        /// whatever the port or chip state.
        /// </summary>
        private void 离线模式ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Tool.opened == false)
            {
                Tool tool = new Tool();
                tool.isOffline = true;
                tool.mypub = mypub;
                tool.father = this;
                tool.Show();
            }
            else
                MessageBox.Show("该窗口已打开", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Same Tool window, but offline mode follows detection: with no chip it opens offline, and
        /// with a chip it opens online.
        /// </summary>
        private void 高级模式ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (Tool.opened == false)
            {
                Tool tool = new Tool();
                if (mypub.isp == null)
                {
                    tool.isOffline = true;
                }

                else
                {
                    tool.isOffline = false;
                }
                tool.mypub = mypub;
                tool.father = this;
                tool.Show();
            }
            else
                MessageBox.Show("该窗口已打开", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void 命令行ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This window has no opened-flag check, so each click opens another instance sharing
            // the same mypub.
            ScriptParser.CommandLine commandLine = new ScriptParser.CommandLine();
            commandLine.mypub = this.mypub;
            commandLine.Show();
        }

        private void lTM曲线调整ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (LTM.opened == false)
            {
                LTM ltm = new LTM();
                ltm.mypub = this.mypub;
                ltm.Show();
            }
            else
                MessageBox.Show("该窗口已打开", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Port scanning runs on a background thread and reports through the stretching middle
        /// status label. The chip label and icon are not updated here.
        /// </summary>
        private void 自动检测串口ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Threading.ThreadStart pstart = new System.Threading.ThreadStart(
                () => { mypub.detectPort(this.toolStripStatusLabel1); });
            System.Threading.Thread thread = new System.Threading.Thread(pstart);
            thread.IsBackground = true;
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Writes registers from a file on a background thread, without a chip check and without
        /// clearing any port buffers first.
        /// </summary>
        private void fH8610写入DebugToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Threading.ThreadStart pstart = new System.Threading.ThreadStart(
                () => { mypub.write_reg_from_file("00000000", this.toolStripStatusLabel_prog, this.toolStripProgressBar1, this); });

            System.Threading.Thread thread = new System.Threading.Thread(pstart);
            thread.IsBackground = true;
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
        }
    }
}
