/*
 * Shows an auto-white-balance chart whose seven frame vertices, four white points and current
 * point are read from registers through mypub, and lets the user drag frame vertices and write
 * them back. getFrame fills framePoint, whitePoint and currPoint and syncs the checkbox.
 * panel1_Paint then calls drawFrame and drawAxis, which map each Vector through scaler, xOffset
 * and yOffset. The mouse handlers share drag_All, moveflag_All and drag_panel: MouseDown picks a
 * vertex or starts a pan, MouseMove edits the vertex or the offset, and MouseUp ends the drag and,
 * after a vertex drag, calls setFrame. The wheel changes scaler, and LimitBasePoint clamps the
 * offsets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VALTEVIO
{
    public partial class AWB_adv : Form
    {
        /// <summary>
        /// Source of the register addresses and field masks that getFrame, setFrame and the
        /// checkbox handler pass to mypub.
        /// </summary>
        private ISP isp = new ISP();
        /// <summary>
        /// Does every register read and write here; set_port is called on it in AWB_adv_Load before
        /// getFrame does the first read.
        /// </summary>
        public pubfunc.pub mypub = new pubfunc.pub();
        /// <summary>
        /// Index into framePoint of the vertex grabbed in panel1_MouseDown; only read while
        /// drag_All is set.
        /// </summary>
        int moveflag_All;
        /// <summary>
        /// Set when a mouse press lands on a frame vertex; MouseMove edits that vertex only if
        /// checkBox1 is also checked, and MouseUp clears it and writes the frame back.
        /// </summary>
        bool drag_All = false;
        /// <summary>
        /// Set by a right-button press; MouseMove then changes the offsets unless a vertex drag
        /// takes priority.
        /// </summary>
        bool drag_panel = false;
        /* 图像平移开始时的坐标 */
        Point drag_start = new Point(0, 0);
        /// <summary>
        /// Zoom factor for the chart. The wheel moves it in steps of 0.2, and the wheel-down branch
        /// only runs while it is above 0.2 (rounded to one decimal, as float steps drift), so it
        /// stops at 0.2.
        /// </summary>
        private float scaler = 1f;

        /// <summary>
        /// Pixel shift of the chart inside panel1, added after scaling; set by panning, by
        /// LimitBasePoint after a zoom, and back to 0 by button2.
        /// </summary>
        private int xOffset = 0;

        /// <summary>
        /// Vertical counterpart of xOffset, kept by the same code paths.
        /// </summary>
        private int yOffset = 0;

        /// <summary>
        /// Seven frame vertices, indexes 0 to 6 in register order; drawFrame, setFrame and the drag
        /// code index into it directly and need all seven.
        /// </summary>
        private List<Vector> framePoint = new List<Vector>();

        /// <summary>
        /// Four white points, each built from one register's two 16-bit halves.
        /// </summary>
        private List<Vector> whitePoint = new List<Vector>();

        /// <summary>
        /// Current point drawn in red; it stays at (0,0) until getFrame runs.
        /// </summary>
        private Vector currPoint;

        /// <summary>
        /// Reads all chart data from the device and replaces the three point fields; callers
        /// repaint panel1 afterwards.
        /// </summary>
        private void getFrame()
        {
            // Fourteen U3.7 fields are spread over five registers, two or three per register, so a
            // vertex's X and Y can sit in different registers (p1x in p0, p1y in p1). The address
            // has its first two characters dropped before each read.
            double p0x = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p0.Address.Substring(2), isp.drv.drv_stat_awb_p0.stat_awb_p0_ax.Mask, "U3.7"));
            double p0y = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p0.Address.Substring(2), isp.drv.drv_stat_awb_p0.stat_awb_p0_ay.Mask, "U3.7"));
            double p1x = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p0.Address.Substring(2), isp.drv.drv_stat_awb_p0.stat_awb_p0_bx.Mask, "U3.7"));
            double p1y = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p1.Address.Substring(2), isp.drv.drv_stat_awb_p1.stat_awb_p1_by.Mask, "U3.7"));
            double p2x = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p1.Address.Substring(2), isp.drv.drv_stat_awb_p1.stat_awb_p1_cx.Mask, "U3.7"));
            double p2y = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p1.Address.Substring(2), isp.drv.drv_stat_awb_p1.stat_awb_p1_cy.Mask, "U3.7"));
            double p3x = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p2.Address.Substring(2), isp.drv.drv_stat_awb_p2.stat_awb_p2_dx.Mask, "U3.7"));
            double p3y = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p2.Address.Substring(2), isp.drv.drv_stat_awb_p2.stat_awb_p2_dy.Mask, "U3.7"));
            double p4x = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p2.Address.Substring(2), isp.drv.drv_stat_awb_p2.stat_awb_p2_ex.Mask, "U3.7"));
            double p4y = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p3.Address.Substring(2), isp.drv.drv_stat_awb_p3.stat_awb_p3_ey.Mask, "U3.7"));
            double p5x = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p3.Address.Substring(2), isp.drv.drv_stat_awb_p3.stat_awb_p3_fx.Mask, "U3.7"));
            double p5y = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p3.Address.Substring(2), isp.drv.drv_stat_awb_p3.stat_awb_p3_fy.Mask, "U3.7"));
            double p6x = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p4.Address.Substring(2), isp.drv.drv_stat_awb_p4.stat_awb_p4_gx.Mask, "U3.7"));
            double p6y = Convert.ToDouble(mypub.GetRegisterField(isp.drv.drv_stat_awb_p4.Address.Substring(2), isp.drv.drv_stat_awb_p4.stat_awb_p4_gy.Mask, "U3.7"));

            // Each white point comes from one register: the low 16 bits give VA and the high 16
            // bits give VB, both read as U4.12.
            double pw0, pw1, pw2, pw3, pw4, pw5, pw6, pw7, VA, VB, norm;
            VA = Convert.ToDouble(mypub.GetRegisterField("10001C68", "ffff", "U4.12"));
            VB = Convert.ToDouble(mypub.GetRegisterField("10001C68", "ffff0000", "U4.12"));
            // Note that the base-2 log of VA is combined with the natural log of norm. For
            // example, VA = VB = 1 gives norm 1, so both coordinates equal 0 - 0 + 4 = 4. A
            // zero VA gives negative infinity.
            norm = (VA + VB + 2) / 4.0;
            pw0 = Math.Log(VA,2)-Math.Log(norm) + 4;
            pw1= Math.Log(VB, 2) - Math.Log(norm)+4;

            VA = Convert.ToDouble(mypub.GetRegisterField("10001C6C", "ffff", "U4.12"));
            VB = Convert.ToDouble(mypub.GetRegisterField("10001C6C", "ffff0000", "U4.12"));
            norm = (VA + VB + 2) / 4.0;
            pw2 = Math.Log(VA, 2) - Math.Log(norm) + 4;
            pw3 = Math.Log(VB, 2) - Math.Log(norm) + 4;

            VA = Convert.ToDouble(mypub.GetRegisterField("10001C70", "ffff", "U4.12"));
            VB = Convert.ToDouble(mypub.GetRegisterField("10001C70", "ffff0000", "U4.12"));
            norm = (VA + VB + 2) / 4.0;
            pw4 = Math.Log(VA, 2) - Math.Log(norm) + 4;
            pw5 = Math.Log(VB, 2) - Math.Log(norm) + 4;

            VA = Convert.ToDouble(mypub.GetRegisterField("10001C74", "ffff", "U4.12"));
            VB = Convert.ToDouble(mypub.GetRegisterField("10001C74", "ffff0000", "U4.12"));
            norm = (VA + VB + 2) / 4.0;
            pw6 = Math.Log(VA, 2) - Math.Log(norm) + 4;
            pw7 = Math.Log(VB, 2) - Math.Log(norm) + 4;

            //白点像素位置坐标
            VA = Convert.ToDouble(mypub.GetRegisterField("10001C8C", "ffff", "U4.12"));
            VB = Convert.ToDouble(mypub.GetRegisterField("10001C8C", "ffff0000", "U4.12"));
            norm = (VA + VB + 2) / 4.0;
            double px = Math.Log(VA, 2) - Math.Log(norm) + 4;
            double py = Math.Log(VB, 2) - Math.Log(norm) + 4;

            // Setting checkBox1.Checked raises checkBox1_CheckedChanged when the value changes,
            // and that handler writes the same value back to the manual-enable field.
            string manualEn = mypub.GetRegisterField(isp.drv.drv_stat_awb_p4.Address.Substring(2), isp.drv.drv_stat_awb_p4.stat_awb_p4_awb_manual_en.Mask, "U4.0");
            if (manualEn == "1")
                checkBox1.Checked = true;
            else
                checkBox1.Checked = false;

            // The lists are cleared before refilling, so a refresh leaves exactly seven and four
            // entries.
            framePoint.Clear();
            framePoint.Add(new Vector(p0x, p0y));
            framePoint.Add(new Vector(p1x, p1y));
            framePoint.Add(new Vector(p2x, p2y));
            framePoint.Add(new Vector(p3x, p3y));
            framePoint.Add(new Vector(p4x, p4y));
            framePoint.Add(new Vector(p5x, p5y));
            framePoint.Add(new Vector(p6x, p6y));

            whitePoint.Clear();
            whitePoint.Add(new Vector(pw0, pw1));
            whitePoint.Add(new Vector(pw2, pw3));
            whitePoint.Add(new Vector(pw4, pw5));
            whitePoint.Add(new Vector(pw6, pw7));

            currPoint= new Vector(px, py);
           
        }

        /// <summary>
        /// Writes all seven vertices back as U3.7 fields, each as a seven-decimal string, into the
        /// register getFrame read it from. It needs framePoint to hold seven entries; an empty list
        /// cannot yield a grabbed vertex, so MouseUp never calls it before getFrame.
        /// </summary>
        private void setFrame()
        {
            string p0x = framePoint[0].X.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p0.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p0.stat_awb_p0_ax.Mask.Substring(2), p0x, "U3.7", null);

            string p0y = framePoint[0].Y.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p0.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p0.stat_awb_p0_ay.Mask.Substring(2), p0y, "U3.7", null);

            string p1x = framePoint[1].X.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p0.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p0.stat_awb_p0_bx.Mask.Substring(2), p1x, "U3.7", null);

            string p1y = framePoint[1].Y.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p1.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p1.stat_awb_p1_by.Mask.Substring(2), p1y, "U3.7", null);
            
            string p2x = framePoint[2].X.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p1.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p1.stat_awb_p1_cx.Mask.Substring(2), p2x, "U3.7", null);

            string p2y = framePoint[2].Y.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p1.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p1.stat_awb_p1_cy.Mask.Substring(2), p2y, "U3.7", null);
            
            string p3x = framePoint[3].X.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p2.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p2.stat_awb_p2_dx.Mask.Substring(2), p3x, "U3.7", null);

            string p3y = framePoint[3].Y.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p2.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p2.stat_awb_p2_dy.Mask.Substring(2), p3y, "U3.7", null);
            
            string p4x = framePoint[4].X.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p2.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p2.stat_awb_p2_ex.Mask.Substring(2), p4x, "U3.7", null);

            string p4y = framePoint[4].Y.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p3.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p3.stat_awb_p3_ey.Mask.Substring(2), p4y, "U3.7", null);
            
            string p5x = framePoint[5].X.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p3.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p3.stat_awb_p3_fx.Mask.Substring(2), p5x, "U3.7", null);

            string p5y = framePoint[5].Y.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p3.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p3.stat_awb_p3_fy.Mask.Substring(2), p5y, "U3.7", null);
            
            string p6x = framePoint[6].X.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p4.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p4.stat_awb_p4_gx.Mask.Substring(2), p6x, "U3.7", null);

            string p6y = framePoint[6].Y.ToString("0.0000000");
            mypub.SetRegisterField(this.isp.drv.drv_stat_awb_p4.Address.Substring(2), "ffffffff", this.isp.drv.drv_stat_awb_p4.stat_awb_p4_gy.Mask.Substring(2), p6y, "U3.7", null);
           
        }

        /// <summary>
        /// Draws directly on panel1 through a fresh Graphics rather than the one in PaintEventArgs;
        /// panel1_Paint calls it.
        /// </summary>
        private void drawFrame()
        {
            // Before getFrame has filled the list there is nothing to draw, and the edge code
            // below indexes up to framePoint[5].
            if (framePoint.Count < 7) return;
            Graphics g = panel1.CreateGraphics();
            Font font = new Font("Verdana", 7);
            foreach (Vector v in framePoint)
            {
                // Each marker is a 3-pixel diamond at the mapped position, with its two-decimal
                // coordinates printed 20 pixels left of and 3 pixels below the centre.
                g.FillPolygon(Brushes.Black, v.getPolygon(panel1.Width, panel1.Height,scaler,xOffset,yOffset));
                string str = v.X.ToString("0.00") + "," + v.Y.ToString("0.00");
                g.DrawString(str, font, Brushes.Black, v.ToPointF(panel1.Width, panel1.Height,scaler,xOffset,yOffset).X-20, v.ToPointF(panel1.Width, panel1.Height, scaler, xOffset, yOffset).Y+3);
            }
            foreach (Vector v in whitePoint)
            {
                g.FillPolygon(Brushes.Blue, v.getPolygon(panel1.Width, panel1.Height,scaler,xOffset,yOffset));
                string str = v.X.ToString("0.00") + "," + v.Y.ToString("0.00");
                g.DrawString(str, font, Brushes.Blue, v.ToPointF(panel1.Width, panel1.Height,scaler,xOffset,yOffset).X-20, v.ToPointF(panel1.Width, panel1.Height,scaler,xOffset,yOffset).Y+3);
            }
            // The current point is drawn after the frame and white points, so it stays on top
            // where they overlap.
            g.FillPolygon(Brushes.Red, currPoint.getPolygon(panel1.Width, panel1.Height, scaler, xOffset, yOffset));
            string strCurr = currPoint.X.ToString("0.00") + "," + currPoint.Y.ToString("0.00");
            g.DrawString(strCurr, font, Brushes.Red, currPoint.ToPointF(panel1.Width, panel1.Height,scaler,xOffset,yOffset).X-20, currPoint.ToPointF(panel1.Width, panel1.Height, scaler, xOffset, yOffset).Y + 3);
            // The six edges form the closed loop 0-1-2-5-4-3-0; vertex 6 gets a marker but is not
            // joined to the outline.
            g.DrawLine(Pens.Black, framePoint[0].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset), framePoint[1].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset));
            g.DrawLine(Pens.Black, framePoint[0].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset), framePoint[3].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset));
            g.DrawLine(Pens.Black, framePoint[1].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset), framePoint[2].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset));
            g.DrawLine(Pens.Black, framePoint[2].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset), framePoint[5].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset));
            g.DrawLine(Pens.Black, framePoint[5].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset), framePoint[4].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset));
            g.DrawLine(Pens.Black, framePoint[4].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset), framePoint[3].ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset));
            font.Dispose();
            g.Dispose();

        }

        /// <summary>
        /// Draws a vertical line on the form itself at x = 19, one pixel left of panel1, which
        /// starts at x = 20.
        /// </summary>
        private void drawAxis()
        {
            Graphics g = this.CreateGraphics();
            g.DrawLine(Pens.Black, 19, 0, 19, panel1.Height);
            g.Dispose();
        }

        public AWB_adv()
        {
            InitializeComponent();
        }

        private void AWB_adv_Load(object sender, EventArgs e)
        {
            // The designer code does not hook MouseWheel, so zooming is wired up here.
            panel1.MouseWheel += new MouseEventHandler(this.panel1_MouseWheel);
            //启⽤双缓冲 
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            // These styles are set on the form, not on panel1, where the chart is drawn.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            // set_port runs before getFrame's first register read.
            mypub.set_port();
            getFrame();
            // Invalidate only queues a repaint, so the axis line drawn right after is painted now
            // and again by the Paint handler.
            panel1.Invalidate();
            drawAxis();
            
        }

        private void panel1_MouseWheel(object sender, MouseEventArgs e)
        {
            // Zooming keeps the chart pixel at the panel centre fixed, not the pixel under the
            // cursor.
            int x = panel1.Width / 2;
            int y = panel1.Height / 2;
            float offsetX = (x - e.Location.X)/ panel1.Width;
            float offsetY = (y - (panel1.Height - e.Location.Y))/ panel1.Height;
            
            if (e.Delta > 0)      //鼠标滚轮向上转动
            {

                // chartX is the unscaled chart pixel at the panel centre. Example: width 614,
                // xOffset 0, scaler 1 give x = 307 and chartX = 307; after scaler becomes 1.2 the
                // new offset is 307 - 368.4, cast to -61, which LimitBasePoint keeps since it lies
                // between -122 and 0.
                int chartX=(int)((x - xOffset) / scaler);
                int chartY = (int)((y - yOffset) / scaler);
                // Zooming in has no upper limit.
                scaler += 0.2f;
                LimitBasePoint((int)(x - chartX * scaler), (int)(y - chartY * scaler));
            }
            else if (Math.Round(scaler, 1) > 0.2)           //鼠标滚轮向下转动
            {

                // Same centre-preserving step as the zoom-in branch, with the smaller scale.
                int chartX = (int)((x - xOffset) / scaler);
                int chartY = (int)((y - yOffset) / scaler);
                scaler -= 0.2f;

                LimitBasePoint((int)(x - chartX * scaler), (int)(y - chartY * scaler));
            }
            panel1.Invalidate();
        }

        /// <summary>
        /// Rereads all points and the manual-enable state from the registers and repaints.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            getFrame();
            panel1.Invalidate();
        }

        /// <summary>
        /// Writes 1 or 0 to the manual-enable field; it also runs when getFrame changes the box,
        /// not only on user clicks.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox1.Checked)
            {
                mypub.SetRegisterField(isp.drv.drv_stat_awb_p4.Address.Substring(2), "ffffffff", isp.drv.drv_stat_awb_p4.stat_awb_p4_awb_manual_en.Mask, "1", "U4.0", null);
            }
            else
            {
                mypub.SetRegisterField(isp.drv.drv_stat_awb_p4.Address.Substring(2), "ffffffff", isp.drv.drv_stat_awb_p4.stat_awb_p4_awb_manual_en.Mask, "0", "U4.0", null);
            }
        }

        /// <summary>
        /// Any mouse button can grab a vertex within about 5 pixels of the press. The loop has no
        /// break, so when several vertices fall in the box the highest index wins.
        /// </summary>
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            Rectangle rect = new System.Drawing.Rectangle(e.X - 5, e.Y - 5, 10, 10);
            for (int i = 0; i < framePoint.Count; i++)
            {
                Vector v = framePoint[i];
                if (rect.Contains(v.ToPoint(panel1.Width, panel1.Height, scaler, xOffset, yOffset)))
                {
                    drag_All = true;
                    moveflag_All = i;
                    this.Cursor = Cursors.Hand;
                }
                
            }
            // A right press also starts a pan even if it grabbed a vertex; MouseMove gives the
            // vertex drag priority when the checkbox is checked.
            if (e.Button == MouseButtons.Right) 
            { 
                drag_panel = true; 
                // drag_start stores the press point minus the current offset, so offset = mouse -
                // drag_start keeps the grabbed spot under the cursor. Example: xOffset 10 and a
                // press at X 100 give 90; moving to 150 sets xOffset to 60.
                drag_start = new Point(e.Location.X- xOffset, e.Location.Y - yOffset); 
                this.Cursor = Cursors.PanNE; 
            } 
            // panel1 takes focus so that later wheel events reach it.
            panel1.Focus();
        }

        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            
            Rectangle rect = panel1.ClientRectangle;
            // Moves outside panel1 are ignored, so a dragged vertex keeps its last position inside
            // the panel.
            if (rect.Contains(e.Location))
            {
                if (drag_All&&checkBox1.Checked)
                {
                    // Each vertex has its own rule: 2 and 3 move only in X, and 0 and 5 only in Y.
                    // Vertices 1 and 4 move freely and carry neighbours along, so edges 0-1 and
                    // 1-2, or 5-4 and 4-3, stay vertical and horizontal. Index 6 matches no branch
                    // and does not move.
                    if (moveflag_All == 2 || moveflag_All == 3)
                    {
                        // This inverts Vector.ToPoint: chart X = (mouse X - xOffset) * 8 / (width
                        // * scaler). Example: width 614, scaler 1, xOffset 0 and mouse X 307 give
                        // 4.0.
                        framePoint[moveflag_All] = new Vector((e.Location.X - xOffset) * 1.0 * 8 / (panel1.Width*scaler), framePoint[moveflag_All].Y);
                    }
                    if (moveflag_All == 0 || moveflag_All == 5)
                    {
                        // Y is inverted because pixel Y grows downwards: height 380, scaler 1,
                        // yOffset 0 and mouse Y 95 give 8 - 2 = 6.
                        framePoint[moveflag_All] = new Vector(framePoint[moveflag_All].X, 8 - (e.Location.Y- yOffset) * 1.0 * 8 / (panel1.Height*scaler));
                    }
                    if (moveflag_All == 1)
                    {
                        framePoint[1] = new Vector((e.Location.X- xOffset) * 1.0 * 8 / (panel1.Width*scaler), 8 - (e.Location.Y- yOffset) * 1.0 * 8 / (panel1.Height*scaler));
                        framePoint[0] = new Vector(framePoint[1].X, framePoint[0].Y);
                        framePoint[2] = new Vector(framePoint[2].X, framePoint[1].Y);
                    }
                    if (moveflag_All == 4)
                    {
                        framePoint[4] = new Vector((e.Location.X - xOffset) * 1.0 * 8 / (panel1.Width*scaler), 8 - (e.Location.Y - yOffset) * 1.0 * 8 / (panel1.Height*scaler));
                        framePoint[3] = new Vector(framePoint[3].X, framePoint[4].Y);
                        framePoint[5] = new Vector(framePoint[4].X, framePoint[5].Y);
                    }
                    panel1.Invalidate();
                }
                else  if(drag_panel)
                {
                    // Panning has no bounds; LimitBasePoint is applied only after a wheel zoom.
                    xOffset = e.Location.X - drag_start.X;
                    yOffset = e.Location.Y - drag_start.Y;
                    Console.Write("x == {0},  y == {1}\n", xOffset, yOffset);
                    panel1.Invalidate();
                }
            }
            
        }

        /// <summary>
        /// Ends any drag. After a vertex drag the whole frame is written back, even when the
        /// checkbox was unchecked and nothing moved.
        /// </summary>
        private void panel1_MouseUp(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Default;
            if (drag_All)
            {
                drag_All = false;
                panel1.Invalidate();
                setFrame();
            }
            if (drag_panel)
            {
                drag_panel = false;
                panel1.Invalidate();
            }
        }

        /// <summary>
        /// Hooked to both panel1.Paint and the form's Paint, so either repaint redraws the chart
        /// and the axis line.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            drawFrame();
            drawAxis();
        }

        /// <summary>
        /// Resets the view only; no register is touched.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            scaler = 1;
            xOffset = 0;
            yOffset = 0;
            panel1.Invalidate();
        }

        /* 限制基点范围 */

        private void LimitBasePoint(int x, int y)

        {

            // maxX is the panel width minus the scaled chart width, so it is negative only when
            // scaler is above 1.
            int maxX = panel1.Width - (int)(panel1.Width * scaler);

            int maxY = panel1.Height - (int)(panel1.Height * scaler);

            /* 限制X轴 */

            if (maxX < 0)

            {

                // When zoomed in, the offset is held between maxX and 0 so the chart covers the
                // panel; with maxX -122, an offset of -61 is kept but 20 becomes 0.
                x = Math.Max(Math.Min(x, 0), maxX);

            }

            else

            {

                // At scaler 1 or below the chart fits, so it is centred: scaler 0.8 and width 614
                // give maxX 614 - 491 = 123 and an offset of 61.
                x = maxX / 2;

            }

            /* 限制Y轴 */

            if (maxY < 0)

            {

                y = Math.Max(Math.Min(y, 0), maxY);

            }

            else

            {

                y = maxY / 2;

            }

            // The offsets are stored only here, after clamping; the incoming x and y are not kept
            // as given.
            xOffset = x;

            yOffset = y;

        }
    }
}
