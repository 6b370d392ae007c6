/*
 * An interactive gamma-curve editor in a tool window: the user shapes a curve by placing and
 * dragging key points on a 512-pixel panel, and the curve is turned into register values. Key
 * points in key_point are in panel pixels with Y pointing down. setPoints expands them into a
 * dense point_set in register units (pixels times scaler), either a straight line or cubic Bezier
 * segments whose control points come from getControlPoints. getGammaTable then samples point_set
 * at the X values listed in the gammapath file, giving gammaTab rows with addresses, and set_gamma
 * packs pairs of those rows into port writes through mypub. Mouse handlers, the editable grid
 * filled by set_table, file load and save, and the readback in getGammafromDrv all change
 * key_point and then redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using pubfunc;
using System.IO;
using System.Drawing.Drawing2D;

namespace tools
{
    /// <summary>
    /// Form holding the curve editor; all curve state lives in instance fields, and the Vector
    /// class below supplies the 2-D arithmetic for it.
    /// </summary>
    public class Gamma : Form
    {
        private DataGridView dataGridView1;
        private Button button1;
        private DataGridView dataGridView2;
        private Button button2;
        private Button button3;
        private Label label3;
        private Panel panel1;
        private ComboBox comboBox1;
        private DataGridView dataGridView3;
        private Button button4;
        private IContainer components = null;

        /// <summary>
        /// Static, so one flag is shared by every Gamma instance; it is set true in Gamma_Load and
        /// false in Gamma_FormClosing.
        /// </summary>
        public static bool opened;
        /// <summary>
        /// Supplies the isp settings, op_port, strToHex, shift_bits and UART members used
        /// throughout the form.
        /// </summary>
        public pubfunc.pub mypub = new pubfunc.pub();
        /// <summary>
        /// Path set_gamma writes the packed register dump to; Gamma_Load replaces this default with
        /// mypub.isp.gammaCode.
        /// </summary>
        string gamma_code = Environment.CurrentDirectory + "\\VALTEVIO\\gamma_code.dat";
        /// <summary>
        /// File getGammaTable reads on every call, one sample X per line in its first comma field;
        /// Gamma_Load replaces this default with mypub.isp.gammaPath.
        /// </summary>
        string gammapath = Environment.CurrentDirectory + "\\VALTEVIO\\gamma.dat";
        /// <summary>
        /// Factor between panel pixels and register units; the panel spans 512 pixels, so registers
        /// span 512*scaler, e.g. 0..4095 for 8. Gamma_Load overwrites it.
        /// </summary>
        int scaler = 8;
        /// <summary>
        /// True while a mouse drag is moving the key point whose index is held in moveflag_All.
        /// </summary>
        bool drag_All = false;
        int moveflag_All;
        /// <summary>
        /// One entry per key point, filled by getControlPoints only when there are three or more
        /// key points; setPoints reads it right after.
        /// </summary>
        Vector[] controlPoint;
        /// <summary>
        /// Key points in panel pixels with Y growing downward, kept in ascending X order by the
        /// insert and drag rules; the first and last are end points that only move vertically.
        /// </summary>
        List<Vector> key_point = new List<Vector>();
        /// <summary>
        /// Dense curve samples in register units, still with Y downward; rebuilt by every setPoints
        /// call.
        /// </summary>
        List<Vector> point_set = new List<Vector>();
        /// <summary>
        /// Sampled gamma table with columns X, Y, ISPAddress, DRVAddress; each pair of rows shares
        /// one register word.
        /// </summary>
        DataTable gammaTab = new DataTable();
        /// <summary>
        /// Source of dataGridView1: the key points converted to register units by set_table.
        /// </summary>
        DataTable dt = new DataTable();

        public Gamma()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires their events. panel1 is 512 by 513, so panel1.Height - 1
        /// is 512, the same 512 used as the full range in the coordinate math. dataGridView2 and
        /// dataGridView3 are hidden and only hold the dense table and gammaTab.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new DataGridView();
            this.button1 = new Button();
            this.dataGridView2 = new DataGridView();
            this.button2 = new Button();
            this.button3 = new Button();
            this.label3 = new Label();
            this.panel1 = new Panel();
            this.comboBox1 = new ComboBox();
            this.dataGridView3 = new DataGridView();
            this.button4 = new Button();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((ISupportInitialize)(this.dataGridView2)).BeginInit();
            ((ISupportInitialize)(this.dataGridView3)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new Point(536, 24);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(106, 513);
            this.dataGridView1.TabIndex = 3;
            this.dataGridView1.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            this.dataGridView1.KeyDown += new KeyEventHandler(this.dataGridView1_KeyDown);
            // 
            // button1
            // 
            this.button1.Location = new Point(663, 98);
            this.button1.Name = "button1";
            this.button1.Size = new Size(78, 74);
            this.button1.TabIndex = 4;
            this.button1.Text = "设置Gamma";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // dataGridView2
            // 
            this.dataGridView2.AllowUserToAddRows = false;
            this.dataGridView2.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView2.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView2.Location = new Point(763, 24);
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.RowHeadersVisible = false;
            this.dataGridView2.RowTemplate.Height = 23;
            this.dataGridView2.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView2.Size = new Size(141, 513);
            this.dataGridView2.TabIndex = 5;
            this.dataGridView2.Visible = false;
            // 
            // button2
            // 
            this.button2.Location = new Point(663, 310);
            this.button2.Name = "button2";
            this.button2.Size = new Size(78, 74);
            this.button2.TabIndex = 6;
            this.button2.Text = "读取Gamma文件";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new Point(663, 204);
            this.button3.Name = "button3";
            this.button3.Size = new Size(78, 74);
            this.button3.TabIndex = 7;
            this.button3.Text = "保存Gamma文件";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(1, 539);
            this.label3.Name = "label3";
            this.label3.Size = new Size(11, 12);
            this.label3.TabIndex = 10;
            this.label3.Text = "0";
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.White;
            this.panel1.Location = new Point(18, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(512, 513);
            this.panel1.TabIndex = 11;
            this.panel1.Paint += new PaintEventHandler(this.panel1_Paint);
            this.panel1.MouseMove += new MouseEventHandler(this.panel1_MouseMove);
            this.panel1.MouseDown += new MouseEventHandler(this.panel1_MouseDown);
            this.panel1.MouseUp += new MouseEventHandler(this.panel1_MouseUp);
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] { "YGamma", "CGamma" });
            this.comboBox1.Location = new Point(654, 46);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(100, 20);
            this.comboBox1.TabIndex = 12;
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // dataGridView3
            // 
            this.dataGridView3.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView3.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView3.Location = new Point(915, 25);
            this.dataGridView3.Name = "dataGridView3";
            this.dataGridView3.RowHeadersVisible = false;
            this.dataGridView3.RowTemplate.Height = 23;
            this.dataGridView3.Size = new Size(195, 511);
            this.dataGridView3.TabIndex = 13;
            this.dataGridView3.Visible = false;
            // 
            // button4
            // 
            this.button4.Location = new Point(663, 416);
            this.button4.Name = "button4";
            this.button4.Size = new Size(78, 74);
            this.button4.TabIndex = 14;
            this.button4.Text = "复原";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.button4_Click);
            // 
            // Gamma
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(761, 558);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.dataGridView3);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.dataGridView2);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "Gamma";
            this.Text = "Gamma曲线调整";
            this.Load += new EventHandler(this.Gamma_Load);
            this.FormClosing += new FormClosingEventHandler(this.Gamma_FormClosing);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            ((ISupportInitialize)(this.dataGridView2)).EndInit();
            ((ISupportInitialize)(this.dataGridView3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        //画坐标轴
        private void drawAxis()
        {
            // Draws through CreateGraphics, not the paint arguments, so the lines go straight to
            // the screen. The x axis runs along the bottom pixel row and the y axis along the left
            // edge, each with one short diagonal stroke at its far end.
            Graphics g = panel1.CreateGraphics();
            Pen p = new Pen(Color.Black, 1);
            Point aL = new Point(0, panel1.Height - 1);
            Point aR = new Point(panel1.Width, panel1.Height - 1);
            Point aU = new Point(0, 0);
            g.DrawLine(p, aL, aR);
            g.DrawLine(p, aL, aU);
            g.DrawLine(p, 0, 0, 10, 10);//画箭头
            g.DrawLine(p, aR, new Point(panel1.Width - 10, panel1.Height - 1 - 10));
            p.Dispose();
            g.Dispose();
        }

        //画曲线
        private void drawCurve(Pen p)
        {
            // Each draw recomputes point_set and then gammaTab, so every repaint also rereads
            // gammapath. getGammaTable reads point_set[0], so at least one key point is needed.
            // point_set is in register units and is divided by scaler back to pixels for drawing;
            // key points are marked with blue diamonds.
            Graphics g = panel1.CreateGraphics();
            g.SmoothingMode = SmoothingMode.HighQuality;
            setPoints();
            getGammaTable();
            Point[] points_arr = new Point[point_set.Count];
            for (int i = 0; i < point_set.Count; i++)
            {
                points_arr[i] = (point_set[i] / scaler).ToPoint();
            }

            g.DrawCurve(p, points_arr);
           
           

            foreach (Vector point in key_point)
            {
                g.FillPolygon(Brushes.Blue, point.getPolygon());
            }
            g.Dispose();
        }
      
        //向表格里填入数据
        private void set_table()
        {
            
            // Rebuilds the grid rows from key_point, one row per key point in the same order, so a
            // grid row index is also a key_point index (dataGridView1_KeyDown relies on this).
            dt.Clear();
            

            for (int i = 0; i < key_point.Count; i++)
            {
                DataRow dr = dt.NewRow();
                // X is scaled and Y is flipped against the panel bottom (Height - 1 = 512) and
                // then scaled, each capped at 512*scaler - 1. With scaler 8, the end point (512,
                // 0) gives X 4096 and Y (512 - 0) * 8 = 4096, and both are stored as 4095.
                if (key_point[i].X * scaler > 512 * scaler - 1)
                    dr[0] = 512 * scaler - 1;
                else
                    dr[0] = (key_point[i].X) * scaler;
                if ((panel1.Height - 1 - key_point[i].Y) * scaler > 512 * scaler - 1)
                    dr[1] = 512 * scaler - 1;
                else
                    dr[1] = (panel1.Height - 1 - key_point[i].Y) * scaler;
                dt.Rows.Add(dr);
            }

            dataGridView1.DataSource = dt;
            dataGridView1.Columns[0].Width = 50;
            dataGridView1.Columns[1].Width = 50;

        }
        //鼠标左键按下
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {

            // A click more than 5 px from both neighbours in X, between two consecutive key
            // points, inserts a new key point there and starts dragging it. After an insert, the
            // next pass compares e.X with the new point itself, so e.X > X + 5 fails and at most
            // one point is added per click.
            for (int i = 1; i < key_point.Count; i++)
            {
                if (e.X > key_point[i - 1].X + 5 && e.Y > 0 && e.X < key_point[i].X - 5 && e.Y < this.Height)
                {
                    key_point.Insert(i, new Vector(e.Location.X, e.Location.Y));
                    drag_All = true;
                    moveflag_All = i;
                    this.Cursor = Cursors.Hand;
                    panel1.Invalidate();
                }

            }

            // Any key point inside a 10 by 10 box around the click becomes the drag target; the
            // loop does not stop, so the last match wins. A point just inserted lies at the click
            // and is matched again at the same index.
            Rectangle rec = new Rectangle(e.X - 5, e.Y - 5, 10, 10);
            for (int i = 0; i < key_point.Count; i++)//分别判断鼠标是否进入点的范围。
            {
                if (rec.Contains(key_point[i].ToPoint()))//所有点中有一个有效的，那就开始拖动这一个。
                {

                    drag_All = true;
                    moveflag_All = i;
                }
            }
            set_table();
            // A right click removes an interior key point (never the first or last) if the click
            // is more than 5 px from both neighbours. A right click in an empty gap is first
            // inserted by the loop above and then removed here, so it leaves the points unchanged.
            if (e.Button == MouseButtons.Right)
            {
                if (drag_All && moveflag_All > 0 && moveflag_All < key_point.Count - 1)
                {
                    if (e.X > key_point[moveflag_All - 1].X + 5 && e.X < key_point[moveflag_All + 1].X - 5)
                    {
                        key_point.RemoveAt(moveflag_All);
                        drag_All = false;
                        panel1.Invalidate();
                        set_table();
                    }
                }

            }
        }

        //鼠标移动
        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            // The hover test uses a 4 by 4 box around each key point, smaller than the 10 by 10
            // box MouseDown uses to pick a point.
            bool onPoint = false;
            for (int i = 0; i < key_point.Count; i++)
            {
                Rectangle rec = new Rectangle(key_point[i].ToPoint().X - 2, key_point[i].ToPoint().Y - 2, 4, 4);
                if (rec.Contains(e.Location))
                    onPoint = true;
            }
            if (onPoint)
                this.Cursor = Cursors.Hand;
            else
                this.Cursor = Cursors.Default;
            // Moves are only applied while the cursor is inside the panel, so a dragged point
            // cannot leave it.
            if (panel1.ClientRectangle.Contains(e.Location))//保证不越界
            {
                // An interior point follows the cursor while it stays more than 2 px from both
                // neighbours in X; crossing that limit deletes the point and ends the drag, which
                // keeps key_point sorted by X.
                if (drag_All && moveflag_All > 0 && moveflag_All < key_point.Count - 1)
                {
                    if (e.X > key_point[moveflag_All - 1].X + 2 && e.X < key_point[moveflag_All + 1].X - 2)
                    {
                        key_point[moveflag_All] = new Vector(e.Location.X, e.Location.Y);
                    }
                    else//中间点拖到了边界之外的时候自动删除这个关键点
                    {
                        key_point.RemoveAt(moveflag_All);
                        drag_All = false;
                        panel1.Invalidate();
                        set_table();
                    }
                }
                // End points keep their X and only take the cursor's Y, and only while the cursor
                // stays more than 10 px from the neighbouring key point.
                if (drag_All && moveflag_All == 0 && e.X < key_point[1].X - 10) key_point[0] = new Vector(key_point[0].X, e.Location.Y);
                if (drag_All && moveflag_All == key_point.Count - 1 && e.X > key_point[key_point.Count - 2].X + 10) key_point[moveflag_All] = new Vector(key_point[moveflag_All].X, e.Location.Y);

                if (drag_All)
                {
                   
                    panel1.Invalidate();
                }
            }
           
        }
        /// <summary>
        /// Every release, dragged or not, rebuilds gammaTab from the current point_set and calls
        /// set_gamma. set_gamma returns early when no curve type is chosen, so nothing is written
        /// until comboBox1 has a selection.
        /// </summary>
        private void panel1_MouseUp(object sender, MouseEventArgs e)
        {
            if (drag_All)
            {
                drag_All = false;
            }
            getGammaTable();
            set_gamma();
        }

        /// <summary>
        /// Both helpers draw through their own Graphics objects; drawAxis also creates and disposes
        /// its own pen, so p only serves the curve.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            Pen p = new Pen(Color.Black, 1);
            drawAxis();
            drawCurve(p);
            p.Dispose();
        }

        /// <summary>
        /// The styles are set on the form, not on panel1, which does the drawing.
        /// </summary>
        private void Gamma_Load(object sender, EventArgs e)
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            opened = true;
            // Paths and scaler come from the shared isp settings, replacing the field defaults
            // before any curve math runs.
            gamma_code = mypub.isp.gammaCode;
            gammapath = mypub.isp.gammaPath;
            scaler = mypub.isp.gammaScaler;

            // Columns are added here, so set_table and getGammaTable need Load to have run first.
            // The two starting key points, bottom-left and top-right of the 512 by 513 panel, form
            // a straight line. drawCurve here already reads gammapath while comboBox1 has no
            // selection.
            gammaTab.Columns.Add("X");
            gammaTab.Columns.Add("Y");
            gammaTab.Columns.Add("ISPAddress");
            gammaTab.Columns.Add("DRVAddress");
            dt.Columns.Add("X");
            dt.Columns.Add("Y");
            Vector point1 = new Vector(0, panel1.Height - 1);
            Vector point2 = new Vector(panel1.Width, 0);
            Pen p = new Pen(Color.Black, 1);
            key_point.Add(point1);
            key_point.Add(point2);
            drawCurve(p);
            set_table();

        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            
            if (dataGridView1[0, e.RowIndex].Value.ToString() != "" && dataGridView1[1, e.RowIndex].Value.ToString() != "")
            {
                // Table values are in register units. They are divided by scaler and Y is flipped
                // to get panel pixels, which is the reverse of set_table.
                // Text that is not a whole number is refused and the table rebuilt from the key points.
                int x, y;
                if (!int.TryParse(dataGridView1[0, e.RowIndex].Value.ToString(), out x) || !int.TryParse(dataGridView1[1, e.RowIndex].Value.ToString(), out y))
                {
                    MessageBox.Show("输入内容不正确", "格式", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.BeginInvoke((MethodInvoker)set_table);
                    return;
                }
                // Integer division truncates. With scaler 8, entering X 2048 and Y 1024 gives
                // pixel x 256 and y 512 - 128 = 384.
                x = x / scaler;
                y = panel1.Height - 1 - y / scaler;
                
                // The value is inserted with the same gap rule as a mouse click, more than 5 px
                // from both neighbours. The key point the edited row came from is not changed, and
                // a value outside every gap adds nothing, so the rebuilt table shows the old
                // values again.
                for (int i = 1; i < key_point.Count; i++)
                {
                    if (x > key_point[i - 1].X + 5 && y > 0 && x < key_point[i].X - 5 && y < this.Height)
                    {
                        key_point.Insert(i, new Vector(x, y));
                        moveflag_All = i;
                        panel1.Invalidate();
                    }

                }
                // The table is rebuilt once the grid has finished ending the edit; rebuilding it
                // here, while the Enter key is still moving the current cell, throws.
                this.BeginInvoke((MethodInvoker)set_table);
            }

        }

        /// <summary>
        /// Backspace removes the key point at the current row's index, which matches key_point
        /// because set_table writes rows in key_point order. Any row can be removed this way,
        /// including the end points.
        /// </summary>
        private void dataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (dataGridView1.CurrentRow != null && Convert.ToString(dataGridView1.CurrentRow.Cells[0].Value) != "" && Convert.ToString(dataGridView1.CurrentRow.Cells[1].Value) != "")
            {
                int x = Convert.ToInt32(dataGridView1.CurrentRow.Cells[0].Value.ToString());
                int y = panel1.Height - 1 - Convert.ToInt32(dataGridView1.CurrentRow.Cells[1].Value.ToString());
                if (e.KeyCode == Keys.Back)
                {
                    key_point.RemoveAt(dataGridView1.CurrentRow.Index);
                    panel1.Invalidate();
                    set_table();
                }
            }
        }
        //根据关键点的多少去设置相应的数据点个数
        private void setPoints()
        {
            // Samples are 4 per pixel of X distance between key points, so the dense table is
            // finer than one register unit per pixel only when scaler is below 4. Coincident X
            // gives n 1 instead of a division by zero, and a negative distance is made positive.
            point_set.Clear();
            if (key_point.Count == 1)
                point_set.Add(key_point[0]);//一个关键点的时候开始坐标点和结束坐标点就是该关键点

            if (key_point.Count == 2)//两个关键点的时候直接设置n个数据点完成两个关键点之间的连接（线性）
            {
                // With the start points (0,512) and (512,0), n is 2048, giving 2049 evenly spaced
                // samples from (0,4096) to (4096,0) for scaler 8.
                int n = (int)(key_point[1].X - key_point[0].X) * 4;
                if (n == 0)
                    n = 1;
                else if (n < 0)
                    n = -n;
                for (int i = 0; i < n + 1; i++)
                {
                    double t = (double)i / n;
                    point_set.Add(((1 - t) * key_point[0] + t * key_point[1]) * scaler);
                }
            }
            // Three or more key points are joined by one cubic Bezier segment per neighbouring
            // pair. Its end points are the key points and its inner points sit one third and two
            // thirds of the way between consecutive entries of controlPoint, which turns the
            // spline points solved for in getControlPoints into Bezier form.
            if (key_point.Count > 2)
            {
                //画贝塞尔曲线的三点
                getControlPoints(); 
                for (int i = 0; i < controlPoint.Length - 1; i++)
                {
                    Vector P_1 = controlPoint[i] * 2 / 3 + controlPoint[i + 1] / 3;
                    Vector P_2 = controlPoint[i] / 3 + controlPoint[i + 1] * 2 / 3;
                    int n = (int)(key_point[i + 1].X - key_point[i].X) * 4;
                    if (n == 0)
                        n = 1;
                    else if (n < 0)
                        n = -n;
                    for (int j = 0; j < n + 1; j++)
                    {
                      //三阶贝塞尔曲线公式
                        double t = (double)j / n;
                        // Standard cubic Bernstein weights; at t = 0 the sample is key_point[i]
                        // and at t = 1 it is key_point[i + 1], so neighbouring segments meet
                        // exactly and the shared point appears twice in point_set.
                        Vector new_V = (1 - t) * (1 - t) * (1 - t) * key_point[i] + 3 * (1 - t) * (1 - t) * t * P_1 +
                            3 * (1 - t) * t * t * P_2 + t * t * t * key_point[i + 1];
                        point_set.Add(new_V * scaler);
                    }
                }
            }
        }
        //设定控制点
        private void getControlPoints()
        {
            
            //特殊情况：
            //如果关键点的数量是3的话，就把起点作为1，中间点作为2，结束点作为3设置好三个点，这样确保就会有两条贝塞尔曲线连接起来
            if (key_point != null && key_point.Count == 3)
            {
                // For three key points K0, K1, K2, the end controls equal the end points, and the
                // middle one solves C0 + 4*C1 + C2 = 6*K1. For (0,512), (256,256), (512,0) that
                // gives C1 = ((1536 - 0 - 512) / 4, (1536 - 512 - 0) / 4) = (256,256).
                controlPoint = new Vector[3];
                controlPoint[0] = key_point[0];
                controlPoint[1] = (6 * key_point[1] - key_point[0] - key_point[2]) / 4;
                controlPoint[2] = key_point[2];
            }
            //关键点大于等于4个的时候执行
            if (key_point != null && key_point.Count > 3)
            {
                // For four or more points the same rule, C(i-1) + 4*C(i) + C(i+1) = 6*K(i), forms
                // a tridiagonal system for the interior controls. adb holds the diagonal, ddb the
                // off-diagonal ones and cdb the elimination factors, and the first and last
                // controls stay equal to the end points.
                int n = key_point.Count;
                controlPoint = new Vector[n];
                double[] adb = new double[n];
                double[] cdb = new double[n];
                double[] ddb = new double[n];
                for (int i = 0; i < n; i++)
                {
                    controlPoint[i] = key_point[i];
                    adb[i] = 4;
                    cdb[i] = 1;
                    ddb[i] = 1;
                }
                // The known end controls are moved to the right-hand side of the first and last
                // interior equations, and the other interior right-hand sides are scaled by 6.
                controlPoint[1] = 6 * controlPoint[1] - controlPoint[0];
                controlPoint[n - 2] = 6 * controlPoint[n - 2] - controlPoint[n - 1];
                for (int i = 2; i < n - 2; i++)
                {
                    controlPoint[i] = 6 * controlPoint[i];
                }
                // Forward elimination removes the lower diagonal row by row and updates the
                // diagonal and the right-hand side.
                for (int i = 2; i < n - 1; i++)
                {
                    cdb[i] = ddb[i] / adb[i - 1];
                    adb[i] = adb[i] - cdb[i] * ddb[i - 1];
                    controlPoint[i] = controlPoint[i] - cdb[i] * controlPoint[i - 1];
                }
                // Back substitution from the last interior control down to index 1 leaves the
                // solved controls in place in controlPoint.
                controlPoint[n - 2] = controlPoint[n - 2] / adb[n - 2];
                for (int i = n - 3; i > 0; i--)
                {
                    controlPoint[i] = (controlPoint[i] - ddb[i] * controlPoint[i + 1]) / adb[i];
                }
            }
        }
       //将当前gamma设置到寄存器
        private void set_gamma()
        {

            // The shared UART buffers are cleared before any writes.
            mypub.uartBuffer.Clear();
            mypub.uartReceivedData.Clear();

            if (comboBox1.SelectedIndex == -1)
                return;

            string table = "";

            // One register word per pair of gammaTab rows, ceil(rows / 2) words in all; for
            // example 82 rows give 41 words, with rows 2i and 2i+1 written to the address stored
            // in row 2i.
            for (int i = 0; i < gammaTab.Rows.Count / 2 + gammaTab.Rows.Count % 2; i++)
            {
                string strRegIndex = "";
                string strDRVRegIndex = "";
                // For YGamma (index 0) each Y is shifted right by 2 before packing; CGamma packs
                // the values as they are. The first row of the pair goes to the field given by
                // shift_bits("0x3ff") and the second to the field given by
                // shift_bits("0x3ff0000"), printed as 8 hex digits after the "10" prefix and the
                // address.
                if (comboBox1.SelectedIndex == 0)
                {
                    strRegIndex = "10" + gammaTab.Rows[i * 2][2].ToString() + Convert.ToString((Convert.ToInt32(gammaTab.Rows[i * 2][1].ToString()) >> 2 << mypub.shift_bits("0x3ff") | Convert.ToInt32(gammaTab.Rows[i * 2 + 1][1].ToString()) >> 2 << mypub.shift_bits("0x3ff0000")), 16).PadLeft(8, '0');
                    strDRVRegIndex = "10" + gammaTab.Rows[i * 2][3].ToString() + Convert.ToString(Convert.ToInt32(gammaTab.Rows[i * 2][1].ToString()) >> 2 << mypub.shift_bits("0x3ff") | Convert.ToInt32(gammaTab.Rows[i * 2 + 1][1].ToString()) >> 2 << mypub.shift_bits("0x3ff0000"), 16).PadLeft(8, '0');
                    table += "0x" + gammaTab.Rows[i * 2][3].ToString() + "\t\t0x" + gammaTab.Rows[i * 2][2].ToString() + "\t\t0x" + Convert.ToString(Convert.ToInt32(gammaTab.Rows[i * 2][1].ToString()) >> 2 << mypub.shift_bits("0x3ff") | Convert.ToInt32(gammaTab.Rows[i * 2 + 1][1].ToString()) >> 2 << mypub.shift_bits("0x3ff0000"), 16).PadLeft(8, '0') + "\n";
                }
                else
                {
                    strRegIndex = "10" + gammaTab.Rows[i * 2][2].ToString() + Convert.ToString((Convert.ToInt32(gammaTab.Rows[i * 2][1].ToString()) << mypub.shift_bits("0x3ff") | Convert.ToInt32(gammaTab.Rows[i * 2 + 1][1].ToString()) << mypub.shift_bits("0x3ff0000")), 16).PadLeft(8, '0');
                    strDRVRegIndex = "10" + gammaTab.Rows[i * 2][3].ToString() + Convert.ToString((Convert.ToInt32(gammaTab.Rows[i * 2][1].ToString()) << mypub.shift_bits("0x3ff") | Convert.ToInt32(gammaTab.Rows[i * 2 + 1][1].ToString()) << mypub.shift_bits("0x3ff0000")), 16).PadLeft(8, '0');
                    table += "0x" + gammaTab.Rows[i * 2][3].ToString() + "\t\t0x" + gammaTab.Rows[i * 2][2].ToString() + "\t\t0x" + Convert.ToString((Convert.ToInt32(gammaTab.Rows[i * 2][1].ToString()) << mypub.shift_bits("0x3ff") | Convert.ToInt32(gammaTab.Rows[i * 2 + 1][1].ToString()) << mypub.shift_bits("0x3ff0000")), 16).PadLeft(8, '0') + "\n";
                }
                string ret1 = "";
                // For ispName "52" the same word is also written to the DRV address. The timeout
                // message needs both replies to be empty, and for other chips ret1 stays empty, so
                // only ret counts there.
                if (mypub.isp.ispName == "52")
                {
                    ret1 = mypub.op_port(strDRVRegIndex, 1);
                }
                string ret = mypub.op_port(strRegIndex, 1);
                if (ret1 == "" && ret == "")
                {
                    MessageBox.Show("操作已超时，请检查连接是否正确", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // The text dump, one line of DRV address, ISP address and packed value per word,
                // is written to gamma_code only after the last word, and only if that last reply
                // is "ee". Both branches replace any earlier file content.
                if (i == (gammaTab.Rows.Count / 2 + gammaTab.Rows.Count % 2) - 1)//最后一次请求，才写入文件中
                {
                    if (ret == "ee")
                    {
                        if (!File.Exists(gamma_code))
                        {
                            File.Create(gamma_code).Close();
                            StreamWriter r = new StreamWriter(gamma_code);
                            r.WriteLine(table);
                            r.Close();
                        }
                        else
                        {
                            StreamWriter r = new StreamWriter(gamma_code, false);
                            r.WriteLine(table);
                            r.Close();
                        }
                    }
                }
            }
        }
        private void button1_Click(object sender, EventArgs e)
        {

            
            // Exceptions from the port writes are shown along with the UART read timeout. The
            // finally block redraws the curve in red whether or not the write worked, and the next
            // repaint draws it in black again.
            try
            {
                if (comboBox1.SelectedIndex == -1)
                {
                    MessageBox.Show("请先选择gamma曲线","警告",MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                } 
                set_gamma();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " : " + mypub.uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Pen p = new Pen(Color.Red, 1);
                drawCurve(p);
            }

        }

        //获取当前相应的gamma表
        private void getGammaTable()
        {
            // Builds a dense X/Y table from point_set with Y flipped to register orientation
            // (512*scaler - Y). Points from index 1 on are clamped in place in point_set, so later
            // users of point_set see the clamped values.
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("X");
            dataTable.Columns.Add("Y");
            dataTable.Rows.Clear();
            
            gammaTab.Clear();

            DataRow datarow = dataTable.NewRow();
            datarow[0] = point_set[0].X;
            datarow[1] = 512 * scaler - point_set[0].Y;
            dataTable.Rows.Add(datarow);
            for (int i = 1; i < point_set.Count; i++)
            {
                // X is kept in 0..512*scaler - 1. A flipped Y below 0 becomes 0 and one above the
                // top becomes 512*scaler - 1; with scaler 8, Y = -20 gives a flipped 4116, so Y is
                // set to 1 and the row holds 4095.
                if (point_set[i].X < 0) point_set[i] = new Vector(0, point_set[i].Y);
                if (point_set[i].X > 512*scaler-1) point_set[i] = new Vector(512*scaler-1, point_set[i].Y);
                if ((512 * scaler - point_set[i].Y)<0) point_set[i] = new Vector(point_set[i].X, 512 * scaler);
                if ((512 * scaler - point_set[i].Y) > 512 * scaler - 1) point_set[i] = new Vector(point_set[i].X, 1);

                datarow = dataTable.NewRow();
                datarow[0] = point_set[i].X;
                datarow[1] = 512 * scaler - point_set[i].Y;
                dataTable.Rows.Add(datarow);
            }

            // The base addresses depend on ispName and the selected curve; "51e" sets no DRV
            // address, and any chip other than "51e" and "52" uses the same values as "52".
            string strRegRootAddress="";
            string strDRVRegRootAddress = "";
            if (mypub.isp.ispName == "51e")
            {
                switch (comboBox1.SelectedIndex)
                {
                    case 0:  //Y Gamma
                        strRegRootAddress = "91200d00";
                        break;
                    case 1: //C Gamma
                        strRegRootAddress = "91200a00";
                        break;

                }
            }
            else if (mypub.isp.ispName == "52")
            {
                switch (comboBox1.SelectedIndex)
                {
                    case 0:  //Y Gamma
                        strRegRootAddress = "91280bec";
                        strDRVRegRootAddress = "10001e10";
                        break;
                    case 1: //C Gamma
                        strRegRootAddress = "91280a00";
                        strDRVRegRootAddress = "10001eb4";
                        break;

                }
            }
            else
            {
                switch (comboBox1.SelectedIndex)
                {
                    case 0:  //Y Gamma
                        strRegRootAddress = "91280bec";
                        strDRVRegRootAddress = "10001e10";  //针对FH52规格定义
                        break;
                    case 1: //C Gamma
                        strRegRootAddress = "91280a00";
                        strDRVRegRootAddress = "10001eb4";  //针对FH52规格定义
                        break;

                }
            }
            // Each line of gammapath supplies an X in register units. Its Y is the dense sample
            // nearest that X, rounded to a whole number.
            StreamReader reader = new StreamReader(gammapath);
            int count = 0;
            while (!reader.EndOfStream)
            {
                string[] fields = reader.ReadLine().Split(',');

                datarow = gammaTab.NewRow();
                datarow[0] = fields[0];
                datarow[1] = Math.Round(Convert.ToDouble(dataTable.Rows[choosepoints(Convert.ToInt32(fields[0]), point_set)][1].ToString()), 0);

                // Addresses advance 4 per pair of rows: rows 0 and 1 use the base, and rows 2 and
                // 3 use base + 4.
                datarow[2] = Convert.ToString((mypub.strToHex("0x" + strRegRootAddress) + (count / 2) * 4), 16);

                datarow[3] = Convert.ToString((mypub.strToHex("0x" + strDRVRegRootAddress) + (count / 2) * 4), 16);
                gammaTab.Rows.Add(datarow);
                count++;
            }
            reader.Close();
            // For "52" a zero row is appended at the next address slot, giving the pairing in
            // set_gamma one more value.
            if (mypub.isp.ispName == "52")
            {
                datarow = gammaTab.NewRow();
                datarow[0] = 0;
                datarow[1] = 0;

                datarow[2] = Convert.ToString((mypub.strToHex("0x" + strRegRootAddress) + (count / 2) * 4), 16);

                datarow[3] = Convert.ToString((mypub.strToHex("0x" + strDRVRegRootAddress) + (count / 2) * 4), 16);
                gammaTab.Rows.Add(datarow);
            }
            dataGridView3.DataSource = gammaTab;
            dataGridView2.DataSource = dataTable;
            dataGridView2.Columns[0].Width = 50;
            dataGridView2.Columns[1].Width = 50;
        }
        //根据输入点的Index的大小，获取相应X坐标索引
        private int choosepoints(int num, List<Vector> pts)
        {
            int i = 0;
            // This moves forward while the next point is at least as close to num as the current
            // one. It returns the index of the nearest point, which assumes pts is ordered by X.
            // Ties go to the later index. For num 10 with X values 0, 8, 12, it returns index 2
            // (|10-8| = |10-12|).
            while (i < pts.Count - 1 && Math.Abs(num - pts[i].X) >= Math.Abs(num - pts[i + 1].X))
            {
                i++;
            }
            return i;

        }

        private void button2_Click(object sender, EventArgs e)
        {
            if (comboBox1.SelectedIndex == -1 )
            {
                MessageBox.Show("请先选择gamma曲线", "警告", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
     
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "Data 文件(*.dat)|*.dat|所有文件(*.*)|*.*";
            openFile.RestoreDirectory = true;
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                
                // A copy of the key points is kept so a failed read can restore the curve.
                List<Vector> kept = new List<Vector>(key_point);
                key_point.Clear();
                StreamReader reader = new StreamReader(openFile.FileName);
                int lineCount;
                // The file must have at least this many lines (40 for "51e", otherwise 81), each
                // in the form "X,Y,address". Key points are rebuilt from X and Y divided by
                // scaler, with Y flipped against 512; a shorter or malformed file keeps the curve.
                if (mypub.isp.ispName == "51e")
                {
                    lineCount = 40;
                }
                else
                {
                    lineCount = 81;
                }
                try
                {
                    for (int i = 0; i < lineCount; i++)
                    {
                        string[] fields = reader.ReadLine().Split(',');
                        // Values are written into the existing gammaTab rows, so getGammaTable
                        // must already have made at least lineCount rows. Only the first three
                        // columns change. Rows written before a failure stay changed even though
                        // the key points are restored.
                        gammaTab.Rows[i][0] = fields[0];
                        gammaTab.Rows[i][1] = fields[1];
                        gammaTab.Rows[i][2] = fields[2];
                        // With scaler 8, the line "2048,1024,..." gives the key point (256, 512 -
                        // 128 = 384).
                        key_point.Add(new Vector(Convert.ToInt32(fields[0]) / scaler, 512 - Convert.ToInt32(fields[1]) / scaler));
                    }
                }
                catch (Exception ex)
                {
                    key_point.Clear();
                    key_point.AddRange(kept);
                    MessageBox.Show(ex.Message, "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    reader.Close();
                }
                set_table();
                panel1.Invalidate();
                Pen p = new Pen(Color.Black, 1);
                drawCurve(p);
            }
        }

        /// <summary>
        /// Clears the shared flag set in Gamma_Load.
        /// </summary>
        private void Gamma_FormClosing(object sender, FormClosingEventArgs e)
        {
            opened = false;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            if (comboBox1.SelectedIndex == -1 )
            {
                MessageBox.Show("请先选择gamma曲线", "警告", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "Data 文件(*.dat)|*.dat|所有文件(*.*)|*.*";
            saveFile.RestoreDirectory = true;
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                // The file is created or overwritten.
                StreamWriter sw = new StreamWriter(saveFile.FileName);
                // Every row except the zero row "52" appends is written as "X,Y,address". The packed
                // register dump follows after them, using the same packing as set_gamma.
                for (int i = 0; i < gammaTab.Rows.Count - (mypub.isp.ispName == "52" ? 1 : 0); i++)
                {
                    sw.WriteLine(gammaTab.Rows[i][0].ToString() + "," + gammaTab.Rows[i][1].ToString() + "," + gammaTab.Rows[i][2].ToString());
                }
                // The dump covers every row, so for "52" the appended zero row is left out of the
                // line list but still packed into the last word. Each dump line here ends with a
                // comma.
                int count = gammaTab.Rows.Count / 2 + gammaTab.Rows.Count % 2;
                string table = "";
                for (int i = 0; i <= count - 1; i++)
                {
                    if (comboBox1.SelectedIndex == 0)
                        table += "0x" + gammaTab.Rows[i * 2][3].ToString() + "\t\t0x" + gammaTab.Rows[i * 2][2].ToString() + "\t\t0x" + Convert.ToString(Convert.ToInt32(gammaTab.Rows[i * 2][1].ToString()) >> 2 << mypub.shift_bits("0x3ff") | Convert.ToInt32(gammaTab.Rows[i * 2 + 1][1].ToString()) >> 2 << mypub.shift_bits("0x3ff0000"), 16).PadLeft(8, '0') + ",\n";
                    else
                        table += "0x" + gammaTab.Rows[i * 2][3].ToString() + "\t\t0x" + gammaTab.Rows[i * 2][2].ToString() + "\t\t0x" + Convert.ToString((Convert.ToInt32(gammaTab.Rows[i * 2][1].ToString()) << mypub.shift_bits("0x3ff") | Convert.ToInt32(gammaTab.Rows[i * 2 + 1][1].ToString()) << mypub.shift_bits("0x3ff0000")), 16).PadLeft(8, '0') + ",\n";
                }

                sw.WriteLine(table);
                sw.Close();
            }
        }

        /// <summary>
        /// gammaTab is first rebuilt with the new curve's addresses from the previous point_set.
        /// The readback then rebuilds key_point, and the grid is refreshed from it.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            getGammaTable();
            getGammafromDrv() ;
            set_table();
        }

        /// <summary>
        /// Resets to the same straight line as Gamma_Load, from bottom-left (0,512) to top-right
        /// (512,0).
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            key_point.Clear();
            key_point.Add(new Vector(0,512));
            key_point.Add(new Vector(512, 0));
            set_table();
            panel1.Invalidate();
            Pen p = new Pen(Color.Black, 1);
            drawCurve(p);
        }
        private void getGammafromDrv()
        {
            // key_point is cleared first, so the curve is rebuilt entirely from the readback or
            // from the fallback line.
            try
            {
                key_point.Clear();
                int count = gammaTab.Rows.Count / 2 + gammaTab.Rows.Count % 2;
                if (mypub.isp.ispName == "52")
                {
                    string ret = "";
                    for (int j = 0; j <= count - 1; j++)
                    {
                        // YGamma reads from the fixed base plus 4 per word and shifts both values
                        // left by 2, undoing the right shift in set_gamma. CGamma reads the DRV
                        // address already stored in the even row and uses the values as they are.
                        // Characters 8 to 11 of the reply fill the even row and characters 4 to 7
                        // fill the odd row.
                        if (comboBox1.SelectedIndex == 0)
                        {
                            string strRegAddress = Convert.ToString((mypub.strToHex("0x10001e10") + j * 4), 16).PadLeft(8, '0');
                            ret = mypub.op_port("11" + strRegAddress, 7);
                            gammaTab.Rows[j * 2][1] = (mypub.strToHex("0x" + ret.Substring(8, 4)) << 2).ToString();
                            gammaTab.Rows[j * 2 + 1][1] = (mypub.strToHex("0x" + ret.Substring(4, 4)) << 2).ToString();
                        }
                        else
                        {
                            string strRegAddress = Convert.ToString((mypub.strToHex("0x10001eb4") + j * 4), 16).PadLeft(8, '0');
                            ret = mypub.op_port("11" + gammaTab.Rows[j * 2][3].ToString(), 7);
                            gammaTab.Rows[j * 2][1] = mypub.strToHex("0x" + ret.Substring(8, 4)).ToString();
                            gammaTab.Rows[j * 2 + 1][1] = mypub.strToHex("0x" + ret.Substring(4, 4)).ToString();
                        }
                        if (ret == "")
                        {
                            MessageBox.Show("操作已超时，请检查连接是否正确", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                        }

                        // Only even rows become key points, converted back to pixels the same way
                        // as in button2_Click; a final (512,0) end point is added after the loop.
                        key_point.Add(new Vector(Convert.ToInt32(gammaTab.Rows[j * 2][0]) / scaler, 512 - Convert.ToInt32(gammaTab.Rows[j * 2][1]) / scaler));

                    }
                    key_point.Add(new Vector(512, 0));
                    // Key points with X below 100 are removed unless their index is a multiple of
                    // 8. RemoveAt shifts the later points down while j still advances, so the
                    // index test is made against the list as it stands at that moment.
                    for (int j = 0; j < key_point.Count; j++)
                    {
                        if (key_point[j].X < 100 && j % 8 != 0)
                        {
                            key_point.RemoveAt(j);
                        }
                    }

                    dataGridView3.DataSource = gammaTab;
                    panel1.Invalidate();
                    Pen p = new Pen(Color.Black, 1);
                    drawCurve(p);
                }
                else  //FH51E直接设置两个点
                {
                    // For "51e" and any other chip no readback is done, and the curve is reset to a
                    // straight line.
                    key_point.Add(new Vector(0, 512));
                    key_point.Add(new Vector(512, 0));
                }
            }
            catch (Exception ex)
            {
                // A failed read (a timed-out reply is empty) leaves the straight line.
                key_point.Clear();
                key_point.Add(new Vector(0, 512));
                key_point.Add(new Vector(512, 0));
                MessageBox.Show(ex.Message + " : " + mypub.uart.ReadTimeout.ToString() + " ms", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
    //向量
    public class Vector
    {
        /// <summary>
        /// Plain 2-D value with public setters. Arithmetic operators return new instances, and the
        /// Vector-by-Vector multiply and divide work component by component.
        /// </summary>
        private double x, y;

        public Vector(double _x, double _y)
        {
            X = _x;
            Y = _y;
        }
        public static Vector operator +(Vector v1, Vector v2)
        {
            return new Vector(v1.X + v2.X, v1.Y + v2.Y);
        }
        public static Vector operator -(Vector v1, Vector v2)
        {
            return new Vector(v1.X - v2.X, v1.Y - v2.Y);
        }

        public static Vector operator *(double t, Vector v)
        {
            return new Vector(v.X * t, v.Y * t);
        }
        public static Vector operator *(Vector v,double t)
        {
            return new Vector(v.X * t, v.Y * t);
        }

        public static Vector operator *(Vector v1, Vector v2)
        {
            return new Vector(v1.X * v2.X, v1.Y * v2.Y);
        }
        public static Vector operator /(Vector v1, Vector v2)
        {
            return new Vector(v1.X / v2.X, v1.Y / v2.Y);
        }
        public static Vector operator /(Vector v, double t)
        {
            return new Vector(v.X / t, v.Y / t);
        }

        /// <summary>
        /// Equality compares both components exactly, which is enough for values stored from whole
        /// pixels.
        /// </summary>
        public static bool operator ==(Vector v1, Vector v2)
        {
            return v1.X == v2.X && v1.Y == v2.Y;
        }
        public static bool operator !=(Vector v1, Vector v2)
        {
            return v1.X != v2.X || v1.Y != v2.Y;
        }
        public double X
        {
            get { return x; }
            set { x = value; }
        }
        public double Y
        {
            get { return y; }
            set { y = value; }
        }
        /// <summary>
        /// The casts truncate toward zero, so (3.9, -2.7) becomes (3, -2).
        /// </summary>
        public Point ToPoint()
        {
            return new Point((int)X, (int)Y);
        }

     
        /// <summary>
        /// Returns a diamond with a 3-pixel radius around the point, in the order right, bottom,
        /// left, top, for FillPolygon.
        /// </summary>
        public Point[] getPolygon()
        {
            Point p = ToPoint();
            Point p1 = new Point(p.X + 3, p.Y);
            Point p2 = new Point(p.X, p.Y + 3);
            Point p3 = new Point(p.X - 3, p.Y);
            Point p4 = new Point(p.X, p.Y - 3);
            return new Point[4] { p1, p2, p3, p4 };
        }
    }
}
