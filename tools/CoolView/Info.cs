/*
 * Shows the text queued in mypub.uartPrintInfo in richTextBox1. Load clears the queue and calls
 * startNewThread, which runs getdata on a background thread that drains the queue in batches and
 * passes each batch to the UI thread through BeginInvoke. Cancel and closing the form abort that
 * thread. Start clears the queue, reads the batch threshold from textBox2 and starts a new poller.
 * Clear empties the uart collections on mypub and the box, locking only uartPrintInfo, the queue
 * the poller drains.
 */
namespace CoolView
{
    using Properties;
    using pubfunc;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Debug-text window. A background thread polls mypub.uartPrintInfo every 100 ms and appends
    /// the queued text to richTextBox1.
    /// </summary>
    public class Info : Form
    {
        /// <summary>
        /// This form's own pub instance. The poller reads its uartPrintInfo, and clear empties its
        /// uart collections.
        /// </summary>
        public pubfunc.pub mypub = new pubfunc.pub();
        private Button button1;
        private Button button2;
        private Button button3;
        private Button button5;
        public static bool opened;
        /// <summary>
        /// Minimum queue length before the poller flushes. Load starts the poller with this still
        /// at 1, so every item shows at once; only Start reads the value from textBox2 (default
        /// 500).
        /// </summary>
        private int displayNum = 1;
        private System.ComponentModel.IContainer components = null;
        private FontDialog fontDialog1;
        private CheckBox checkBox1;
        private Label label1;
        private RichTextBox richTextBox1;
        private TextBox textBox2;
        /// <summary>
        /// startNewThread overwrites this field and printThread on each call, so Cancel and
        /// FormClosing can only abort the most recently started poller.
        /// </summary>
        private System.Threading.ThreadStart printinfo;
        private Thread printThread;
        private StatusStrip statusStrip1;
        /// <summary>
        /// Batch buffer. The poller thread writes it, and clear resets it on the UI thread.
        /// </summary>
        private string temp = "";
        private ToolStripStatusLabel toolStripStatusLabel_prog;
        private ToolStripStatusLabel toolStripStatusLabel_sensor;
        private ToolStripStatusLabel toolStripStatusLabel_status;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabel2;

        public Info()
        {
            this.InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Items queued while no poller was running are dropped, so the restarted poller
                // shows only new text.
                this.mypub.uartPrintInfo.Clear();
                // A non-numeric entry throws here and is caught below. The queue has already been
                // cleared, but no thread is started and Start stays enabled.
                this.displayNum = Convert.ToInt32(this.textBox2.Text);
                this.startNewThread();
                // Start stays disabled while a poller runs; Cancel enables it again.
                this.button1.Enabled = false;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.button1.Enabled = true;
            // A Thread cannot be restarted once aborted. A later Start therefore goes through
            // startNewThread, which builds a new one.
            this.printThread.Abort();
        }

        private void button5_Click(object sender, EventArgs e)
        {
            this.clear();
        }

        private void clear()
        {
            this.mypub.uartHistory.Clear();
            this.mypub.uartReceivedData.Clear();
            lock (this.mypub.uartPrintInfo) this.mypub.uartPrintInfo.Clear();
            this.mypub.uartBuffer.Clear();
            this.mypub.uartSent.Clear();
            this.richTextBox1.Text = "";
            this.temp = "";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void getdata()
        {
            // The loop has no exit of its own. It ends only when the thread is aborted by Cancel
            // or by closing the form.
            while (true)
            {
                // Reset on every pass. A pass that does not reach the threshold appends nothing,
                // so nothing is lost.
                this.temp = "";
                // Waits until at least displayNum items are queued, then drains them all in one
                // batch.
                if (this.mypub.uartPrintInfo.Count >= this.displayNum)
                {
                    int num = 0;
                    // The count is taken once, so items added during the drain wait for the next
                    // pass. Clear takes the same lock, so it cannot empty the queue mid-drain.
                    lock (this.mypub.uartPrintInfo)
                    {
                        int count = this.mypub.uartPrintInfo.Count;
                        while (num < count)
                        {
                            this.temp += this.mypub.uartPrintInfo[0];
                            this.mypub.uartPrintInfo.RemoveAt(0);
                            num++;
                        }
                    }
                    // Without 保留历史 each batch replaces what the box shows.
                    if (!this.checkBox1.Checked && (this.temp.Length > this.displayNum))
                    {
                        // Both this update and the append below are queued through BeginInvoke on
                        // the same control, so the wipe runs first. The test compares characters
                        // with items: with displayNum 500, a batch of 500 items totalling 600
                        // characters wipes the box. With the load-time displayNum of 1, any batch
                        // longer than one character wipes it.
                        this.richTextBox1.BeginInvoke((MethodInvoker) delegate {
                            this.richTextBox1.Text = "";
                        });
                    }
                    // The batch is copied out of temp, as the next pass or Clear resets temp before
                    // the UI thread may run the update.
                    string batch = this.temp;
                    // Controls are only touched on the UI thread. BeginInvoke queues the update
                    // there without blocking the poller.
                    this.richTextBox1.BeginInvoke((MethodInvoker) delegate {
                        // Once the box grows past 4000 lines, it is wiped before the new batch is
                        // appended, which bounds its size.
                        if (this.richTextBox1.Lines.Length > 4000)
                        {
                            this.richTextBox1.Text = "";
                        }
                        this.richTextBox1.Text += batch;
                        // Moving the caret to the end lets ScrollToCaret keep the newest text in
                        // view.
                        this.richTextBox1.SelectionStart = this.richTextBox1.TextLength;
                        this.richTextBox1.ScrollToCaret();
                    });
                }
                // Sets the polling rate. A newly queued item waits up to one sleep before the
                // count is checked again.
                Thread.Sleep(100);
            }
        }

        private void InitializeComponent()
        {
            this.button1 = new Button();
            this.button2 = new Button();
            this.button5 = new Button();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel_prog = new ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new ToolStripStatusLabel();
            this.toolStripStatusLabel_status = new ToolStripStatusLabel();
            this.toolStripStatusLabel_sensor = new ToolStripStatusLabel();
            this.textBox2 = new TextBox();
            this.richTextBox1 = new RichTextBox();
            this.label1 = new Label();
            this.checkBox1 = new CheckBox();
            this.fontDialog1 = new FontDialog();
            this.button3 = new Button();
            this.statusStrip1.SuspendLayout();
            base.SuspendLayout();
            this.button1.Location = new Point(465, 482);
            this.button1.Name = "button1";
            this.button1.Size = new Size(87, 29);
            this.button1.TabIndex = 1;
            this.button1.Text = "&Start";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(558, 482);
            this.button2.Name = "button2";
            this.button2.Size = new Size(93, 29);
            this.button2.TabIndex = 2;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.button5.Location = new Point(657, 482);
            this.button5.Name = "button5";
            this.button5.Size = new Size(73, 29);
            this.button5.TabIndex = 6;
            this.button5.Text = "&Clear";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new EventHandler(this.button5_Click);
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel_prog, this.toolStripStatusLabel1, this.toolStripStatusLabel2, this.toolStripStatusLabel_status, this.toolStripStatusLabel_sensor });
            this.statusStrip1.Location = new Point(0, 517);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(742, 22);
            this.statusStrip1.TabIndex = 22;
            this.statusStrip1.Text = "statusStrip1";
            this.toolStripStatusLabel_prog.Name = "toolStripStatusLabel_prog";
            this.toolStripStatusLabel_prog.Size = new Size(0, 17);
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new Size(663, 17);
            this.toolStripStatusLabel1.Spring = true;
            this.toolStripStatusLabel2.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolStripStatusLabel2.Image = Resources.green;
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new Size(16, 17);
            this.toolStripStatusLabel2.Text = "toolStripStatusLabel2";
            this.toolStripStatusLabel_status.Name = "toolStripStatusLabel_status";
            this.toolStripStatusLabel_status.Size = new Size(48, 17);
            this.toolStripStatusLabel_status.Text = "Ready!";
            this.toolStripStatusLabel_sensor.Name = "toolStripStatusLabel_sensor";
            this.toolStripStatusLabel_sensor.Size = new Size(0, 17);
            this.textBox2.Location = new Point(381, 487);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new Size(68, 21);
            this.textBox2.TabIndex = 24;
            this.textBox2.Text = "500";
            this.richTextBox1.Location = new Point(12, 12);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new Size(718, 455);
            this.richTextBox1.TabIndex = 25;
            this.richTextBox1.Text = "";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(310, 490);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 12);
            this.label1.TabIndex = 26;
            this.label1.Text = "刷新个数：";
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(32, 489);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(72, 16);
            this.checkBox1.TabIndex = 27;
            this.checkBox1.Text = "保留历史";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.button3.Image = Resources.font;
            this.button3.Location = new Point(214, 473);
            this.button3.Name = "button3";
            this.button3.Size = new Size(72, 39);
            this.button3.TabIndex = 28;
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(742, 539);
            base.Controls.Add(this.button3);
            base.Controls.Add(this.checkBox1);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.richTextBox1);
            base.Controls.Add(this.textBox2);
            base.Controls.Add(this.statusStrip1);
            base.Controls.Add(this.button5);
            base.Controls.Add(this.button2);
            base.Controls.Add(this.button1);
            base.Name = "Info";
            this.Text = "Info";
            base.Load += new EventHandler(this.Info_Load);
            base.FormClosing += new FormClosingEventHandler(this.Info_FormClosing);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void Info_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the poller so it no longer queues updates to this form's box.
            this.printThread.Abort();
            opened = false;
        }

        private void Info_Load(object sender, EventArgs e)
        {
            // This flag is static, so it is shared by every Info instance. It is set on load and
            // cleared on close.
            opened = true;
            try
            {
                // Clearing first keeps text queued before the window opened out of the box.
                this.mypub.uartPrintInfo.Clear();
                this.startNewThread();
                this.button1.Enabled = false;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void startNewThread()
        {
            // Wraps getdata so the new thread runs the endless polling loop.
            this.printinfo = delegate {
                this.getdata();
            };
            this.printThread = new Thread(this.printinfo);
            // The apartment state must be set before Start, or the call throws.
            this.printThread.SetApartmentState(ApartmentState.STA);
            this.printThread.Start();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            if (this.fontDialog1.ShowDialog() == DialogResult.OK)
            {
                // The font applies to the whole box, including text already shown.
                this.richTextBox1.Font = this.fontDialog1.Font;
            }
        }
    }
}
