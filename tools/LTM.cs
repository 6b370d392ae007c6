/*
 * Lets the user shape a curve on a 512 by 512 panel by adding, dragging and removing key points
 * with the mouse, then turns that curve into a table of 16-bit gain words. Pressing 设置 runs
 * setPoints, which samples a spline through key_point into point_set in 0..1 units. It then runs
 * getLTMData, which reads point_set at 256 log-spaced inputs, pairs the words by address and
 * passes ltmData to set_ltm, which sends it through mypub's port and writes it to ltmDataPath. 保存
 * writes the last computed samples and table to a chosen file, and 读取 rebuilds key_point from such
 * a file's sample lines. Each paint redraws the axes, curve and markers from key_point and
 * refreshes the grid from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace tools
{
    public class LTM : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;

        /// <summary>
        /// Set true when the form loads and false when it closes.
        /// </summary>
        public static bool opened = false;
        public pubfunc.pub mypub = new pubfunc.pub();
        string ltmDataPath = System.Environment.CurrentDirectory + "\\VALTEVIO\\ltmData.dat";
        /// <summary>
        /// Replaced by mypub.isp.ltmAddress at the start of every getLTMData, so this initial text
        /// only matters until then.
        /// </summary>
        string LTMtableAddress = "91280800";
        /// <summary>
        /// Convert point_set's 0..1 units to data units: X spans 0..65536 of input and Y spans
        /// 0..4096 of output.
        /// </summary>
        double x_scaler = 65536, y_scaler = 4096;
        /// <summary>
        /// drag_All marks an active drag and moveflag_All is the index in key_point of the point
        /// being dragged.
        /// </summary>
        private bool drag_All = false;
        // Starts as the reset value getLTMData gives it, so paints before the first 设置 have a
        // point to draw.
        Vector errorPoint = new Vector(-1, -1);
        /// <summary>
        /// Key points in panel pixels with Y pointing down. The mouse handlers insert points only
        /// between neighbours, and only interior points are removed, so the two end points set by
        /// initPoints or loading stay in place.
        /// </summary>
        private List<Vector> key_point = new List<Vector>();
        private int moveflag_All;
        /// <summary>
        /// The dense curve samples from setPoints, normalised to 0..1 with Y pointing up and
        /// ordered segment by segment; getLTMData reads it.
        /// </summary>
        private List<Vector> point_set = new List<Vector>();
        Dictionary<string, int> ltmPosition = new Dictionary<string, int>();
        /// <summary>
        /// Device address in lowercase hex mapped to eight hex digits, which are two gain words for
        /// consecutive samples.
        /// </summary>
        Dictionary<string, string> ltmData = new Dictionary<string, string>();
        /// <summary>
        /// Sample point in data units mapped to the address it fell in; only the first address seen
        /// for a key is kept.
        /// </summary>
        Dictionary<Vector, string> ltmVector = new Dictionary<Vector, string>();

        /// <summary>
        /// Its X and Y columns are added in LTM_Load, and set_table depends on them.
        /// </summary>
        private DataTable dt = new DataTable();

        public LTM()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.button4 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(512, 512);
            this.panel1.TabIndex = 12;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(530, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(106, 513);
            this.dataGridView1.TabIndex = 13;
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(653, 107);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(78, 74);
            this.button4.TabIndex = 15;
            this.button4.Text = "复原";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(653, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(78, 74);
            this.button1.TabIndex = 17;
            this.button1.Text = "设置";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(653, 202);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(78, 74);
            this.button2.TabIndex = 18;
            this.button2.Text = "保存";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(653, 297);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(78, 74);
            this.button3.TabIndex = 19;
            this.button3.Text = "读取";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // LTM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(752, 534);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panel1);
            this.Name = "LTM";
            this.Text = "LTM";
            this.Load += new System.EventHandler(this.LTM_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LTM_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        private void LTM_Load(object sender, EventArgs e)
        {
            //开启双缓冲，以避免move时有轻微的闪烁
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            opened = true;

            initPoints();
            dt.Columns.Add("X");
            dt.Columns.Add("Y");
        }

        /// <summary>
        /// Resets to a straight line from the bottom-left corner to the top-right corner of the
        /// panel, which is the identity when normalised.
        /// </summary>
        void initPoints()
        {
            key_point.Clear();
            Vector p0 = new Vector(0, panel1.Height);
            Vector p2 = new Vector(panel1.Width, 0);
            key_point.Add(p0);
            key_point.Add(p2);
        }

        /// <summary>
        /// Draws the left and bottom edges as axes, each with a short 10-pixel diagonal stroke at
        /// its far end.
        /// </summary>
        void drawAxis()
        {
            Graphics g = panel1.CreateGraphics();
            System.Drawing.Pen pen = new System.Drawing.Pen(Color.Black, 1);
            System.Drawing.Point start_h = new Point(0, panel1.Height - 1);
            System.Drawing.Point end_h = new Point(panel1.Width, panel1.Height - 1);
            System.Drawing.Point end_l = new Point(0, 0);
            g.DrawLine(pen, start_h, end_h);
            g.DrawLine(pen, start_h, end_l);
            g.DrawLine(pen, 0, 0, 10, 10);
            g.DrawLine(pen, end_h, new Point((panel1.Width - 10), (panel1.Height - 1) - 10));
            pen.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// The line on screen is GDI+'s cardinal spline through the key points, computed separately
        /// from the B-spline samples that setPoints builds. Each key point is then marked with the
        /// polygon its Vector gives.
        /// </summary>
        void drawCurve(System.Drawing.Pen p)
        {
            Graphics g = panel1.CreateGraphics();
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality; //设置平滑

            System.Drawing.Point[] points = new Point[key_point.Count];
            for (int i = 0; i < key_point.Count; i++)
            {
                points[i] = key_point[i].ToPoint();
            }
            g.DrawCurve(p, points);
            foreach (Vector kp in key_point)
            {
                System.Drawing.Point[] polygon = kp.getPolygon();
                g.FillPolygon(Brushes.Blue, polygon);
            }
            g.Dispose();
        }

        void drawErrorPoint()
        {
            Graphics g = panel1.CreateGraphics();
            g.FillPolygon(Brushes.Red, errorPoint.getPolygon());
            g.Dispose();
        }

        /// <summary>
        /// Walks forward while the next point's scaled X is at least as close to num, so for points
        /// sorted by X it returns the index of the nearest one. An empty or single-point list
        /// returns 0.
        /// </summary>
        int choosepoints(double num, List<Vector> pts)
        {
            int index = 0;
            while (index < pts.Count - 1)
            {
                if (Math.Abs(num - pts[index].X * x_scaler) < Math.Abs(num - pts[index + 1].X * x_scaler))
                    break;
                else
                    index++;
            }
            return index;
        }

        /// <summary>
        /// Finds the first pair of samples whose scaled X values bracket num and interpolates
        /// linearly between them. For samples (0,0) and (1,1), scaled to (0,0) and (65536,4096),
        /// num = 32768 gives k = 1/16 and Y = 2048. It returns (-999,-999) when no pair brackets
        /// num, such as when point_set is empty.
        /// </summary>
        Vector findpoint(double num, List<Vector> pts)
        {
            int i = 0;
            while(i < pts.Count - 1)
            {
                if(num>= pts[i].X * x_scaler && num <=pts[i+1].X * x_scaler)
                {
                    double k = (pts[i+1].Y * y_scaler - pts[i].Y * y_scaler) / (pts[i+1].X * x_scaler - pts[i].X * x_scaler);
                    double b = pts[i].Y * y_scaler - k * pts[i].X * x_scaler;
                    return new Vector(num, k * num + b);
                }
                ++i;
            }
            return new Vector(-999,-999);
        }

        private void getLTMData()
        {
            // Must run after setPoints, because it reads point_set.
            LTMtableAddress = mypub.isp.ltmAddress;/////读取环境参数
            errorPoint = new Vector(-1, -1);/////重置warning point
            panel1.Invalidate();/////重置warning point
            ltmPosition.Clear();
            ltmData.Clear();
            ltmVector.Clear();
            Console.Write("\n");
            for (int i = 0; i < 4096; i+=16)
            {
                // Gives 65535^(i/4095): i = 0 gives 1, i = 2048 gives about 256, and the last
                // step, i = 4080, gives about 62,900. That makes 256 inputs spaced evenly on a log
                // scale.
                double xIn = Math.Pow(10, i * (1.0 / 4095) * Math.Log10(65535));
                Vector dot_g = findpoint(xIn, point_set);
                // Integer division pairs steps: i = 0 and 16 share offset 0, and i = 32 and 48
                // share offset 4. The 256 samples therefore fill 128 four-byte addresses, with the
                // last at offset 508.
                string hexAddress = Convert.ToString((mypub.strToHex("0x" + LTMtableAddress) + (i / 32) * 4), 16);
                Vector vector = new Vector(dot_g.X, dot_g.Y);
                if (!ltmVector.ContainsKey(vector))
                {
                    ltmVector.Add(vector, hexAddress);
                }
                // Gain is output fraction over input fraction. Since xIn is at least 1, tempX is
                // never zero for a bracketed sample.
                double tempX = dot_g.X / x_scaler;
                double tempY = dot_g.Y / y_scaler;
                double tempZ = tempY / tempX;
                if (tempZ < 0.5)
                {
                    tempZ = 0.5;
                }
                // Gain is split into an exponent and a 12-bit mantissa. For tempZ = 3, firstZ =
                // ceil(log2 3) + 1 = 3 and secondZ = 4096*3/8 = 1536, so the word is 0x3600.
                // The exponent is held at 15 and the mantissa at 0xfff, so a gain beyond the
                // four hex digits saturates at 0xffff.
                double firstZ = Math.Min(Math.Ceiling(Math.Log(tempZ, 2)) + 1, 15);
                int secondZ = Math.Min((int)(4096 * tempZ / Math.Pow(2, firstZ)), 0xfff);
                string data = Convert.ToString((int)(4096 * firstZ + secondZ), 16).PadLeft(4, '0');
                data = data.Substring(data.Length - 4, 4);

                // The second sample of a pair is put in front, so each value reads word(i+16)
                // followed by word(i).
                if (ltmData.ContainsKey(hexAddress))
                {
                    ltmData[hexAddress] = data + ltmData[hexAddress];
                }
                else
                {
                    ltmData.Add(hexAddress, data);
                }
            }
            // Sends and saves the finished table straight away.
            set_ltm();
        }

        /// <summary>
        /// Converts key_point to normalised samples, flipping Y so that up is positive. With two
        /// points it samples the straight line; with more it samples one cubic segment per pair of
        /// neighbours.
        /// </summary>
        void setPoints()
        {
            point_set.Clear();
            if (key_point.Count == 1)
                point_set.Add(key_point[0]);
            if (key_point.Count == 2)
            {
                // The cast truncates the pixel width before multiplying, so a 7.6-pixel gap gives
                // 7*200 = 1400 steps. Zero is raised to 1 and a negative count is flipped.
                int n = (int)(key_point[1].X - key_point[0].X) * 200;
                if (n == 0)
                    n = 1;
                if (n < 0) n = -n;
                for (int i = 0; i < n+1; i++)
                {
                    double t = (double)i / n;
                    Vector v = (1 - t) * key_point[0] + t * key_point[1];
                    double vx = v.X / panel1.Width;
                    double vy = 1 - v.Y / panel1.Height;
                    point_set.Add(new Vector(vx.LimitToRange(0, 1), vy.LimitToRange(0, 1)));
                }
            }
            if (key_point.Count >2)
            {
                // Fills controlPoint, which must hold key_point.Count entries for the loop below.
                getControlPoints();
                for (int i = 0; i < controlPoint.Length - 1; i++)
                {
                    // These are the B-spline-to-Bezier handles. They lie one third and two thirds
                    // of the way along the control polygon edge, so segment i starts at
                    // key_point[i] and ends at key_point[i+1].
                    Vector _bc1 = controlPoint[i] * 2 / 3 + controlPoint[i + 1] / 3;
                    Vector _bc2 = controlPoint[i] / 3 + controlPoint[i + 1] * 2 / 3;
                    int n = 1;
                    // A first segment narrower than 10 pixels gets 500000 steps. Any other segment
                    // gets its truncated width times 20, so a 100-pixel gap gives 2000 steps.
                    if (i == 0 && key_point[i + 1].X - key_point[i].X < 10)
                    {
                        n = 500000;
                    }
                    else
                    {
                        n = (int)(key_point[i + 1].X - key_point[i].X) * 20;
                    }
                    if (n == 0)
                        n = 1;
                    if (n < 0) n = -n;
                    for (int j = 0; j < n+1; j++)
                    {
                        double t = (double)j / n;
                        Vector v=(1 - t) * (1 - t) * (1 - t) * key_point[i]+3*(1-t) * (1 - t) * t* _bc1+3*(1-t)*t*t* _bc2+t*t*t* key_point[i + 1];
                        double vx = v.X / panel1.Width;
                        double vy = 1 - v.Y / panel1.Height;
                        // Any overshoot below zero is reflected by Math.Abs before being clamped
                        // to 0..1.
                        point_set.Add(new Vector(Math.Abs(vx).LimitToRange(0, 1), Math.Abs(vy).LimitToRange(0, 1)));
                    }
                }
            }
        }

        private Vector[] controlPoint;
        /// <summary>
        /// Solves for the uniform cubic B-spline control points whose curve passes through every
        /// key point. The ends are fixed to the first and last key points, and each interior key
        /// point satisfies P_i = (C_{i-1} + 4C_i + C_{i+1}) / 6. With three points this gives C1 =
        /// (6P1 - P0 - P2) / 4 directly. With two or fewer points controlPoint is left unchanged.
        /// </summary>
        private void getControlPoints()
        {
            if (key_point != null && key_point.Count == 3)
            {
                controlPoint = new Vector[3];
                controlPoint[0] = key_point[0];
                controlPoint[1] = (6 * key_point[1] - key_point[0] - key_point[2]) / 4;
                controlPoint[2] = key_point[2];
            }
            if (key_point != null && key_point.Count > 3)
            {
                int n = key_point.Count;
                controlPoint = new Vector[n];
                double[] a = new double[n];
                double[] b = new double[n];
                double[] c = new double[n];
                for (int i = 0; i < n; i++)
                {
                    controlPoint[i] = key_point[i];
                    a[i] = 4.0;
                    b[i] = 1.0;
                    c[i] = 1.0;
                }
                // These are the right-hand sides. The known end control points move over to rows 1
                // and n-2, and the interior rows are 6P_i.
                controlPoint[1] = 6 * controlPoint[1] - controlPoint[0];
                controlPoint[n - 2] = 6 * controlPoint[n - 2] - controlPoint[n - 1];
                for (int i = 2; i < n - 2; i++)
                    controlPoint[i] = 6 * controlPoint[i];
                // Forward elimination of the Thomas algorithm, with 4 on the diagonal and 1 on
                // each side. Rows 1 to n-2 are the unknowns, since rows 0 and n-1 are already
                // fixed.
                for (int i = 2; i < n - 1; i++)
                {
                    b[i] = b[i] / a[i - 1];
                    a[i] = a[i] - b[i] * c[i - 1];
                    controlPoint[i] = controlPoint[i] - b[i] * controlPoint[i - 1];
                }
                // Back substitution from row n-2 down to row 1.
                controlPoint[n - 2] = controlPoint[n - 2] / a[n - 2];
                for (int i = n - 3; i > 0; i--)
                    controlPoint[i] = (controlPoint[i] - c[i] * controlPoint[i + 1]) / a[i];

            }
        }
        /// <summary>
        /// Also rebuilds the grid on every paint, so the table follows each drag.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            drawAxis();
            System.Drawing.Pen p = new System.Drawing.Pen(Color.Black, 1);
            drawCurve(p);
            p.Dispose();
            drawErrorPoint();
            set_table();
        }

        void set_table() //初始化配置表格
        {
            dt.Clear();

            for (int i = 0; i < key_point.Count; i++)
            {
                DataRow dr = dt.NewRow();
                dr[0] = key_point[i].X;
                // Shows Y measured upward from the panel bottom, so the top-right end point reads
                // 512, 512.
                dr[1] = panel1.Height - key_point[i].Y;
                dt.Rows.Add(dr);
            }
            dataGridView1.DataSource = dt;
            dataGridView1.Columns[0].Width = 50;
            dataGridView1.Columns[1].Width = 50;
        }

        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
           
            // A click more than 5 pixels inside a gap between neighbours inserts a point there and
            // starts dragging it. Once inserted, the new point blocks a second insert in the same
            // loop, so at most one point is added per click.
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

            // Any key point inside the 10 by 10 box around the cursor, including one just
            // inserted, becomes the drag target; the last match wins.
            Rectangle rect = new Rectangle(e.X - 5, e.Y - 5, 10, 10);
            for (int i = 0; i < key_point.Count; i++)
            {
                if (rect.Contains(key_point[i].ToPoint()))
                {
                    drag_All = true;
                    moveflag_All = i;
                }
            }

            // A right click removes an interior target that still sits more than 5 pixels inside
            // its neighbours. A right click on empty space therefore inserts a point and removes
            // it again. End points are never removed.
            if (e.Button == MouseButtons.Right)
            {
                if (drag_All && moveflag_All > 0 && moveflag_All < key_point.Count - 1)
                {
                    if (e.X > key_point[moveflag_All - 1].X + 5 && e.X < key_point[moveflag_All + 1].X - 5)
                    {
                        key_point.RemoveAt(moveflag_All);
                        drag_All = false;
                        panel1.Invalidate();
                    }
                }
            }
        }

        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            bool onPoint = false;
            // The hover box is 4 by 4, smaller than the 10 by 10 grab box in MouseDown.
            for (int i = 0; i < key_point.Count; i++)
            {
                Rectangle rect = new Rectangle(key_point[i].ToPoint().X - 2, key_point[i].ToPoint().Y - 2, 4, 4);
                if (rect.Contains(e.Location))
                    onPoint = true;
            }
            if (onPoint)
                this.Cursor = Cursors.Hand;
            else
                this.Cursor = Cursors.Default;

            if (panel1.ClientRectangle.Contains(e.Location))
            {
                // An interior point follows the cursor while it stays more than 2 pixels inside
                // its neighbours. Crossing that margin deletes the point and ends the drag.
                if (drag_All && moveflag_All > 0 && moveflag_All < key_point.Count - 1)
                {
                    if (e.X > key_point[moveflag_All - 1].X + 2 && e.X < key_point[moveflag_All + 1].X - 2)
                    {
                        key_point[moveflag_All] = new Vector(e.Location.X, e.Location.Y);
                    }
                    else
                    {
                        key_point.RemoveAt(moveflag_All);
                        drag_All = false;
                        panel1.Invalidate();
                    }
                }
                // End points move only vertically, and only while the cursor stays 10 pixels clear
                // of the neighbouring point.
                if (drag_All && moveflag_All == 0 && e.X < key_point[1].X - 10)
                    key_point[0] = new Vector(key_point[0].X, e.Location.Y);
                if (drag_All && moveflag_All == key_point.Count - 1 && e.X > key_point[key_point.Count - 2].X + 10)
                    key_point[moveflag_All] = new Vector(key_point[moveflag_All].X, e.Location.Y);

                if (drag_All)
                {
                    panel1.Invalidate();//重绘一次
                }
            }
        }
        private void panel1_MouseUp(object sender, MouseEventArgs e)
        {
            if (drag_All)
            {
                drag_All = false;
            }
        }
 

        private void LTM_FormClosing(object sender, FormClosingEventArgs e)
        {
            opened = false;
        }

        private void button4_Click(object sender, EventArgs e)
        {
            key_point.Clear();
            initPoints();
            panel1.Invalidate();
        }

        /// <summary>
        /// Each entry becomes "10", then the address padded to 8 digits, then the value padded to 8
        /// digits. For example, key "1a4" becomes "000001a4".
        /// </summary>
        void set_ltm()
        {
            mypub.uartBuffer.Clear();
            mypub.uartReceivedData.Clear();
            string fileStr = "";
            string buffer = "";
            foreach (KeyValuePair<string, string> line in ltmData)
            {
                string setString = "10" + line.Key.PadLeft(8, '0') + line.Value.PadLeft(8, '0');
                fileStr += "0x" + line.Key + "\t\t0x" + line.Value + ",\n";
                buffer+= mypub.op_port(setString, 1);
            }
            // If all replies from op_port total fewer than 256 characters, a timeout is reported,
            // but the file is still written.
            if (buffer.Length<256) 
            {
                MessageBox.Show("操作已超时，请检查连接是否正确", "连接错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Both branches replace the whole file with the table as text lines of the form
            // 0xaddress, two tabs, 0xvalue.
            if (!File.Exists(ltmDataPath))
            {
                File.Create(ltmDataPath).Close();
                StreamWriter fileWrite = new StreamWriter(ltmDataPath);
                fileWrite.WriteLine(fileStr);
                fileWrite.Close();
            }
            else
            {
                StreamWriter fileWrite = new StreamWriter(ltmDataPath, false);
                fileWrite.WriteLine(fileStr);
                fileWrite.Close();
            }
        }

        /// <summary>
        /// Order matters: getLTMData reads the point_set that setPoints has just built.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            setPoints();
            getLTMData();
        }

        /// <summary>
        /// Writes the output of the last 设置. If 设置 has not run yet, only blank lines and the final
        /// 0x0fff line are written.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileSave = new SaveFileDialog();
            fileSave.Filter = "Data 文件(*.dat)|*.dat|所有文件(*.*)|*.*";
            fileSave.RestoreDirectory = true;
            if (fileSave.ShowDialog() == DialogResult.OK)
            {
                StreamWriter sw = new StreamWriter(fileSave.FileName);
                // This first section is the part that 读取 reads back. It ends at the first blank
                // line.
                foreach (KeyValuePair<Vector, string> line in ltmVector)
                {
                    sw.WriteLine(line.Key.X + "," + line.Key.Y + "," + line.Value);
                }
                sw.WriteLine();
                sw.WriteLine();
                foreach (KeyValuePair<string, string> line in ltmData)
                {
                    sw.WriteLine("0x" + line.Key + ",\t\t" + line.Value);
                }
                // Splits each value into word(i) then word(i+16), undoing the reversed order in
                // which getLTMData stored them.
                foreach (KeyValuePair<string, string> line in ltmData)
                {
                    sw.WriteLine("0x" + line.Value.Substring(4, 4) + ", 0x" + line.Value.Substring(0, 4) + ",");
                }
                sw.WriteLine("0x0fff,");
                sw.WriteLine();
                sw.Close();
            }
        }

    
        /// <summary>
        /// Rebuilds key points from at most 256 "X,Y" lines given in data units, stopping at the
        /// first line with no comma or at the end of the file.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "Data 文件(*.dat)|*.dat|所有文件(*.*)|*.*";
            openFile.RestoreDirectory = true;
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                // A copy is kept so the old curve can be restored if parsing fails.
                List<Vector> kept = new List<Vector>(key_point);
                key_point.Clear();
                StreamReader file_lut = new StreamReader(openFile.FileName);
                try
                {
                    for (int i = 0; i < 256; i++)
                    {
                        string line = file_lut.ReadLine();
                        if (line == null)
                        {
                            break;
                        }
                        string[] xy = line.Split(',');
                        if (xy.Length < 2)
                        {
                            break;
                        }
                        // Data X in 0..65536 maps to 0..512 pixels. An X of 32768 becomes 256.
                        double xx = Convert.ToDouble(xy[0]) / x_scaler * panel1.Width;
                        // Flips Y back to pixels measured downward. A Y of 4096 maps to the top
                        // edge and 0 maps to the bottom.
                        double yy = panel1.Height - Convert.ToDouble(xy[1]) / y_scaler * panel1.Height;
                        key_point.Add(new Vector(xx, yy));
                    }
                    // A top-right end point is always appended. Loaded points are not checked for sort
                    // order or duplicate X; a file with none (saved before any 设置) is refused, as a
                    // lone end point cannot be drawn.
                    if (key_point.Count == 0) throw new FormatException();
                    key_point.Add(new Vector(panel1.Width, 0));
                }
                catch (Exception ex)
                {
                    // A line that is not a point, such as the device table's hex, or no point at all keeps the curve.
                    key_point.Clear();
                    key_point.AddRange(kept);
                    MessageBox.Show(ex.Message, "读取错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    file_lut.Close();
                }
                panel1.Invalidate();
            }
        }
    }

}
