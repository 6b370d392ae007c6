namespace tools
{
    partial class Normal
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("总控制");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("常规");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("高级");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("自动曝光控制", new System.Windows.Forms.TreeNode[] {
            treeNode3,
            treeNode4});
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("日光下色彩校正");
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("钨丝灯下色彩校正");
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("色彩校正", new System.Windows.Forms.TreeNode[] {
            treeNode6,
            treeNode7});
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("常规");
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("高级");
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("自动白平衡控制", new System.Windows.Forms.TreeNode[] {
            treeNode9,
            treeNode10});
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("图像增强");
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("数字降噪");
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("图像锐化");
            System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("常规");
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("红外/夜晚模式");
            System.Windows.Forms.TreeNode treeNode17 = new System.Windows.Forms.TreeNode("自动锐化调整");
            System.Windows.Forms.TreeNode treeNode18 = new System.Windows.Forms.TreeNode("自动色彩抑制");
            System.Windows.Forms.TreeNode treeNode19 = new System.Windows.Forms.TreeNode("高级功能", new System.Windows.Forms.TreeNode[] {
            treeNode15,
            treeNode16,
            treeNode17,
            treeNode18});
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Normal));
            this.treeView_setting = new System.Windows.Forms.TreeView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.uartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setPortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.高级模式ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.高级模式ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.离线模式ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.打开串口ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.自动检测串口ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.firmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.固件升级ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.正常升级ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flashToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fH8610写入DebugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.导出固件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.驱动写入ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flash读写ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.传感器ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sensorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gammaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lTM曲线调整ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.数据统计ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dCI控制ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.controlPadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oSD菜单制作ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.命令行ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关于ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.帮助ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.版本ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.软件升级ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel_prog = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_isp = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_sensor = new System.Windows.Forms.ToolStripStatusLabel();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.skinEngine1 = new Sunisoft.IrisSkin.SkinEngine(((System.ComponentModel.Component)(this)));
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.wIFIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView_setting
            // 
            this.treeView_setting.Location = new System.Drawing.Point(12, 28);
            this.treeView_setting.Name = "treeView_setting";
            treeNode2.Name = "Node0";
            treeNode2.Text = "总控制";
            treeNode3.Name = "Node2";
            treeNode3.Text = "常规";
            treeNode4.Name = "Node3";
            treeNode4.Text = "高级";
            treeNode5.Name = "Node1";
            treeNode5.Text = "自动曝光控制";
            treeNode6.Name = "Node7";
            treeNode6.Text = "日光下色彩校正";
            treeNode7.Name = "Node8";
            treeNode7.Text = "钨丝灯下色彩校正";
            treeNode8.Name = "Node5";
            treeNode8.Text = "色彩校正";
            treeNode9.Name = "Node9";
            treeNode9.Text = "常规";
            treeNode10.Name = "Node10";
            treeNode10.Text = "高级";
            treeNode11.Name = "Node6";
            treeNode11.Text = "自动白平衡控制";
            treeNode12.Name = "Node4";
            treeNode12.Text = "图像增强";
            treeNode13.Name = "Node11";
            treeNode13.Text = "数字降噪";
            treeNode14.Name = "Node4";
            treeNode14.Text = "图像锐化";
            treeNode15.Name = "Node0";
            treeNode15.Text = "常规";
            treeNode16.Name = "Node13";
            treeNode16.Text = "红外/夜晚模式";
            treeNode17.Name = "Node15";
            treeNode17.Text = "自动锐化调整";
            treeNode18.Name = "Node1";
            treeNode18.Text = "自动色彩抑制";
            treeNode19.Name = "Node12";
            treeNode19.Text = "高级功能";
            this.treeView_setting.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode2,
            treeNode5,
            treeNode8,
            treeNode11,
            treeNode12,
            treeNode13,
            treeNode14,
            treeNode19});
            this.treeView_setting.Size = new System.Drawing.Size(145, 472);
            this.treeView_setting.TabIndex = 16;
            this.treeView_setting.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_setting_AfterSelect_1);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Location = new System.Drawing.Point(163, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(640, 472);
            this.panel1.TabIndex = 19;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uartToolStripMenuItem,
            this.firmwareToolStripMenuItem,
            this.传感器ToolStripMenuItem,
            this.关于ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(803, 25);
            this.menuStrip1.TabIndex = 20;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // uartToolStripMenuItem
            // 
            this.uartToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setPortToolStripMenuItem,
            this.高级模式ToolStripMenuItem,
            this.打开串口ToolStripMenuItem,
            this.自动检测串口ToolStripMenuItem,
            this.wIFIToolStripMenuItem});
            this.uartToolStripMenuItem.Name = "uartToolStripMenuItem";
            this.uartToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.uartToolStripMenuItem.Text = "设置";
            this.uartToolStripMenuItem.MouseEnter += new System.EventHandler(this.uartToolStripMenuItem_MouseEnter);
            // 
            // setPortToolStripMenuItem
            // 
            this.setPortToolStripMenuItem.Name = "setPortToolStripMenuItem";
            this.setPortToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F10;
            this.setPortToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.setPortToolStripMenuItem.Text = "串口设置";
            this.setPortToolStripMenuItem.Click += new System.EventHandler(this.setPortToolStripMenuItem_Click_1);
            // 
            // 高级模式ToolStripMenuItem
            // 
            this.高级模式ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.高级模式ToolStripMenuItem1,
            this.离线模式ToolStripMenuItem});
            this.高级模式ToolStripMenuItem.Name = "高级模式ToolStripMenuItem";
            this.高级模式ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.高级模式ToolStripMenuItem.Text = "高级模式";
            this.高级模式ToolStripMenuItem.Click += new System.EventHandler(this.高级模式ToolStripMenuItem_Click);
            // 
            // 高级模式ToolStripMenuItem1
            // 
            this.高级模式ToolStripMenuItem1.Name = "高级模式ToolStripMenuItem1";
            this.高级模式ToolStripMenuItem1.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.高级模式ToolStripMenuItem1.Size = new System.Drawing.Size(145, 22);
            this.高级模式ToolStripMenuItem1.Text = "高级模式";
            this.高级模式ToolStripMenuItem1.Click += new System.EventHandler(this.高级模式ToolStripMenuItem1_Click);
            // 
            // 离线模式ToolStripMenuItem
            // 
            this.离线模式ToolStripMenuItem.Name = "离线模式ToolStripMenuItem";
            this.离线模式ToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.离线模式ToolStripMenuItem.Text = "离线模式";
            this.离线模式ToolStripMenuItem.Click += new System.EventHandler(this.离线模式ToolStripMenuItem_Click);
            // 
            // 打开串口ToolStripMenuItem
            // 
            this.打开串口ToolStripMenuItem.Name = "打开串口ToolStripMenuItem";
            this.打开串口ToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.打开串口ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.打开串口ToolStripMenuItem.Text = "打开串口";
            this.打开串口ToolStripMenuItem.Click += new System.EventHandler(this.打开串口ToolStripMenuItem_Click);
            // 
            // 自动检测串口ToolStripMenuItem
            // 
            this.自动检测串口ToolStripMenuItem.Name = "自动检测串口ToolStripMenuItem";
            this.自动检测串口ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.自动检测串口ToolStripMenuItem.Text = "自动检测串口";
            this.自动检测串口ToolStripMenuItem.Click += new System.EventHandler(this.自动检测串口ToolStripMenuItem_Click);
            // 
            // firmwareToolStripMenuItem
            // 
            this.firmwareToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resetToolStripMenuItem,
            this.固件升级ToolStripMenuItem,
            this.导出固件ToolStripMenuItem,
            this.驱动写入ToolStripMenuItem,
            this.flash读写ToolStripMenuItem});
            this.firmwareToolStripMenuItem.Name = "firmwareToolStripMenuItem";
            this.firmwareToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.firmwareToolStripMenuItem.Text = "固件";
            // 
            // resetToolStripMenuItem
            // 
            this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            this.resetToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.resetToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.resetToolStripMenuItem.Text = "系统重启";
            this.resetToolStripMenuItem.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
            // 
            // 固件升级ToolStripMenuItem
            // 
            this.固件升级ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.正常升级ToolStripMenuItem,
            this.flashToolStripMenuItem,
            this.fH8610写入DebugToolStripMenuItem});
            this.固件升级ToolStripMenuItem.Name = "固件升级ToolStripMenuItem";
            this.固件升级ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.W)));
            this.固件升级ToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.固件升级ToolStripMenuItem.Text = "固件升级";
            this.固件升级ToolStripMenuItem.Click += new System.EventHandler(this.固件升级ToolStripMenuItem_Click);
            // 
            // 正常升级ToolStripMenuItem
            // 
            this.正常升级ToolStripMenuItem.Name = "正常升级ToolStripMenuItem";
            this.正常升级ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.正常升级ToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
            this.正常升级ToolStripMenuItem.Text = "正常升级";
            this.正常升级ToolStripMenuItem.Click += new System.EventHandler(this.正常升级ToolStripMenuItem_Click);
            // 
            // flashToolStripMenuItem
            // 
            this.flashToolStripMenuItem.Name = "flashToolStripMenuItem";
            this.flashToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
            this.flashToolStripMenuItem.Text = "FH8520 Flash恢复";
            this.flashToolStripMenuItem.Click += new System.EventHandler(this.flashToolStripMenuItem_Click);
            // 
            // fH8610写入DebugToolStripMenuItem
            // 
            this.fH8610写入DebugToolStripMenuItem.Name = "fH8610写入DebugToolStripMenuItem";
            this.fH8610写入DebugToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
            this.fH8610写入DebugToolStripMenuItem.Text = "FH8610 载入Debug Interface";
            this.fH8610写入DebugToolStripMenuItem.Click += new System.EventHandler(this.fH8610写入DebugToolStripMenuItem_Click);
            // 
            // 导出固件ToolStripMenuItem
            // 
            this.导出固件ToolStripMenuItem.Name = "导出固件ToolStripMenuItem";
            this.导出固件ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.导出固件ToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.导出固件ToolStripMenuItem.Text = "固件导出";
            this.导出固件ToolStripMenuItem.Click += new System.EventHandler(this.导出固件ToolStripMenuItem_Click);
            // 
            // 驱动写入ToolStripMenuItem
            // 
            this.驱动写入ToolStripMenuItem.Name = "驱动写入ToolStripMenuItem";
            this.驱动写入ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.B)));
            this.驱动写入ToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.驱动写入ToolStripMenuItem.Text = "参数写入";
            this.驱动写入ToolStripMenuItem.Click += new System.EventHandler(this.驱动写入ToolStripMenuItem_Click);
            // 
            // flash读写ToolStripMenuItem
            // 
            this.flash读写ToolStripMenuItem.Name = "flash读写ToolStripMenuItem";
            this.flash读写ToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.flash读写ToolStripMenuItem.Text = "数据读写";
            this.flash读写ToolStripMenuItem.Click += new System.EventHandler(this.flash读写ToolStripMenuItem_Click);
            // 
            // 传感器ToolStripMenuItem
            // 
            this.传感器ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sensorToolStripMenuItem,
            this.gammaToolStripMenuItem,
            this.lTM曲线调整ToolStripMenuItem,
            this.数据统计ToolStripMenuItem,
            this.dCI控制ToolStripMenuItem,
            this.controlPadToolStripMenuItem,
            this.printInfoToolStripMenuItem,
            this.oSD菜单制作ToolStripMenuItem,
            this.命令行ToolStripMenuItem});
            this.传感器ToolStripMenuItem.Name = "传感器ToolStripMenuItem";
            this.传感器ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.传感器ToolStripMenuItem.Text = "工具";
            // 
            // sensorToolStripMenuItem
            // 
            this.sensorToolStripMenuItem.Name = "sensorToolStripMenuItem";
            this.sensorToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.sensorToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.sensorToolStripMenuItem.Text = "Sensor读写";
            this.sensorToolStripMenuItem.Click += new System.EventHandler(this.sensorToolStripMenuItem_Click);
            // 
            // gammaToolStripMenuItem
            // 
            this.gammaToolStripMenuItem.Name = "gammaToolStripMenuItem";
            this.gammaToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.gammaToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.gammaToolStripMenuItem.Text = "Gamma曲线调整";
            this.gammaToolStripMenuItem.Click += new System.EventHandler(this.gammaToolStripMenuItem_Click);
            // 
            // lTM曲线调整ToolStripMenuItem
            // 
            this.lTM曲线调整ToolStripMenuItem.Name = "lTM曲线调整ToolStripMenuItem";
            this.lTM曲线调整ToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.lTM曲线调整ToolStripMenuItem.Text = "LTM曲线调整";
            this.lTM曲线调整ToolStripMenuItem.Click += new System.EventHandler(this.lTM曲线调整ToolStripMenuItem_Click);
            // 
            // 数据统计ToolStripMenuItem
            // 
            this.数据统计ToolStripMenuItem.Name = "数据统计ToolStripMenuItem";
            this.数据统计ToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.数据统计ToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.数据统计ToolStripMenuItem.Text = "数据统计";
            this.数据统计ToolStripMenuItem.Click += new System.EventHandler(this.数据统计ToolStripMenuItem_Click);
            // 
            // dCI控制ToolStripMenuItem
            // 
            this.dCI控制ToolStripMenuItem.Name = "dCI控制ToolStripMenuItem";
            this.dCI控制ToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.dCI控制ToolStripMenuItem.Text = "DCI控制";
            this.dCI控制ToolStripMenuItem.Click += new System.EventHandler(this.dCI控制ToolStripMenuItem_Click);
            // 
            // controlPadToolStripMenuItem
            // 
            this.controlPadToolStripMenuItem.Name = "controlPadToolStripMenuItem";
            this.controlPadToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.controlPadToolStripMenuItem.Text = "Control Pad";
            this.controlPadToolStripMenuItem.Click += new System.EventHandler(this.controlPadToolStripMenuItem_Click);
            // 
            // printInfoToolStripMenuItem
            // 
            this.printInfoToolStripMenuItem.Name = "printInfoToolStripMenuItem";
            this.printInfoToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.printInfoToolStripMenuItem.Text = "Print Info";
            this.printInfoToolStripMenuItem.Click += new System.EventHandler(this.printInfoToolStripMenuItem_Click);
            // 
            // oSD菜单制作ToolStripMenuItem
            // 
            this.oSD菜单制作ToolStripMenuItem.Name = "oSD菜单制作ToolStripMenuItem";
            this.oSD菜单制作ToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.oSD菜单制作ToolStripMenuItem.Text = "OSD菜单制作";
            this.oSD菜单制作ToolStripMenuItem.Click += new System.EventHandler(this.oSD菜单制作ToolStripMenuItem_Click);
            // 
            // 命令行ToolStripMenuItem
            // 
            this.命令行ToolStripMenuItem.Name = "命令行ToolStripMenuItem";
            this.命令行ToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.命令行ToolStripMenuItem.Text = "命令行";
            this.命令行ToolStripMenuItem.Click += new System.EventHandler(this.命令行ToolStripMenuItem_Click);
            // 
            // 关于ToolStripMenuItem
            // 
            this.关于ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.帮助ToolStripMenuItem,
            this.版本ToolStripMenuItem,
            this.软件升级ToolStripMenuItem});
            this.关于ToolStripMenuItem.Name = "关于ToolStripMenuItem";
            this.关于ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.关于ToolStripMenuItem.Text = "关于";
            // 
            // 帮助ToolStripMenuItem
            // 
            this.帮助ToolStripMenuItem.Name = "帮助ToolStripMenuItem";
            this.帮助ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.帮助ToolStripMenuItem.Text = "帮助";
            this.帮助ToolStripMenuItem.Click += new System.EventHandler(this.帮助ToolStripMenuItem_Click);
            // 
            // 版本ToolStripMenuItem
            // 
            this.版本ToolStripMenuItem.Name = "版本ToolStripMenuItem";
            this.版本ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.版本ToolStripMenuItem.Text = "版本信息";
            this.版本ToolStripMenuItem.Click += new System.EventHandler(this.版本ToolStripMenuItem_Click);
            // 
            // 软件升级ToolStripMenuItem
            // 
            this.软件升级ToolStripMenuItem.Name = "软件升级ToolStripMenuItem";
            this.软件升级ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.软件升级ToolStripMenuItem.Text = "软件更新";
            this.软件升级ToolStripMenuItem.Click += new System.EventHandler(this.软件升级ToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel_prog,
            this.toolStripProgressBar1,
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel_isp,
            this.toolStripStatusLabel_sensor});
            this.statusStrip1.Location = new System.Drawing.Point(0, 511);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(803, 22);
            this.statusStrip1.TabIndex = 21;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel_prog
            // 
            this.toolStripStatusLabel_prog.Name = "toolStripStatusLabel_prog";
            this.toolStripStatusLabel_prog.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(200, 16);
            this.toolStripProgressBar1.Visible = false;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(680, 17);
            this.toolStripStatusLabel1.Spring = true;
            // 
            // toolStripStatusLabel_isp
            // 
            this.toolStripStatusLabel_isp.Name = "toolStripStatusLabel_isp";
            this.toolStripStatusLabel_isp.Size = new System.Drawing.Size(92, 17);
            this.toolStripStatusLabel_isp.Text = "没有检测到芯片";
            // 
            // toolStripStatusLabel_sensor
            // 
            this.toolStripStatusLabel_sensor.Name = "toolStripStatusLabel_sensor";
            this.toolStripStatusLabel_sensor.Size = new System.Drawing.Size(0, 17);
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = "";
            // 
            // skinEngine1
            // 
            this.skinEngine1.SerialNumber = "";
            this.skinEngine1.SkinFile = null;
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripStatusLabel2.Image = global::CoolView.Properties.Resources.red;
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(16, 17);
            this.toolStripStatusLabel2.Text = "toolStripStatusLabel2";
            // 
            // wIFIToolStripMenuItem
            // 
            this.wIFIToolStripMenuItem.Name = "wIFIToolStripMenuItem";
            this.wIFIToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.wIFIToolStripMenuItem.Text = "WIFI设置";
            this.wIFIToolStripMenuItem.Click += new System.EventHandler(this.wIFIToolStripMenuItem_Click);
            // 
            // Normal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(803, 533);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.treeView_setting);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Normal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CoolView_Core-2.0.0.0_release(System.Design.dll)";
            this.Load += new System.EventHandler(this.Normal_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Normal_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public System.Windows.Forms.Form father;
        private System.Windows.Forms.TreeView treeView_setting;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem uartToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setPortToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 高级模式ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem firmwareToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 固件升级ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 导出固件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 驱动写入ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 传感器ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sensorToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_prog;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.ToolStripMenuItem 关于ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 版本ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gammaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 帮助ToolStripMenuItem;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.ToolStripMenuItem 数据统计ToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_isp;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_sensor;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripMenuItem dCI控制ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem controlPadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printInfoToolStripMenuItem;
        private Sunisoft.IrisSkin.SkinEngine skinEngine1;
        private System.Windows.Forms.ToolStripMenuItem 打开串口ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 软件升级ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem flash读写ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 正常升级ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem flashToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oSD菜单制作ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 离线模式ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 高级模式ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 命令行ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lTM曲线调整ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 自动检测串口ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fH8610写入DebugToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem wIFIToolStripMenuItem;
    }
}
