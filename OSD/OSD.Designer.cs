namespace OSD
{
    partial class OSD
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OSD));
            this.treeView_Lib = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.dataGridView_Prop = new System.Windows.Forms.DataGridView();
            this.treeView_Menu = new System.Windows.Forms.TreeView();
            this.button_bin = new System.Windows.Forms.Button();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel_prog = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button_open = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.button_right = new System.Windows.Forms.Button();
            this.button_left = new System.Windows.Forms.Button();
            this.button_add = new System.Windows.Forms.Button();
            this.button_del = new System.Windows.Forms.Button();
            this.button_down = new System.Windows.Forms.Button();
            this.button_up = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Prop)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView_Lib
            // 
            this.treeView_Lib.AllowDrop = true;
            this.treeView_Lib.ImageIndex = 0;
            this.treeView_Lib.ImageList = this.imageList1;
            this.treeView_Lib.Location = new System.Drawing.Point(470, 27);
            this.treeView_Lib.Name = "treeView_Lib";
            this.treeView_Lib.SelectedImageIndex = 0;
            this.treeView_Lib.Size = new System.Drawing.Size(300, 385);
            this.treeView_Lib.TabIndex = 0;
            this.treeView_Lib.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView_Lib_ItemDrag);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "1_178.png");
            this.imageList1.Images.SetKeyName(1, "1_121.png");
            this.imageList1.Images.SetKeyName(2, "1_177.png");
            this.imageList1.Images.SetKeyName(3, "1_176.png");
            // 
            // dataGridView_Prop
            // 
            this.dataGridView_Prop.AllowUserToAddRows = false;
            this.dataGridView_Prop.AllowUserToDeleteRows = false;
            this.dataGridView_Prop.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Prop.Location = new System.Drawing.Point(26, 427);
            this.dataGridView_Prop.Name = "dataGridView_Prop";
            this.dataGridView_Prop.RowHeadersWidth = 24;
            this.dataGridView_Prop.RowTemplate.Height = 23;
            this.dataGridView_Prop.Size = new System.Drawing.Size(744, 70);
            this.dataGridView_Prop.TabIndex = 1;
            this.dataGridView_Prop.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView_Prop_CellPainting);
            this.dataGridView_Prop.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView_Prop_EditingControlShowing);
            this.dataGridView_Prop.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_Prop_RowHeaderMouseClick);
            // 
            // treeView_Menu
            // 
            this.treeView_Menu.AllowDrop = true;
            this.treeView_Menu.ImageIndex = 0;
            this.treeView_Menu.ImageList = this.imageList1;
            this.treeView_Menu.Location = new System.Drawing.Point(95, 26);
            this.treeView_Menu.Name = "treeView_Menu";
            this.treeView_Menu.SelectedImageIndex = 0;
            this.treeView_Menu.Size = new System.Drawing.Size(300, 385);
            this.treeView_Menu.TabIndex = 2;
            this.treeView_Menu.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView_Menu_DragDrop);
            this.treeView_Menu.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_Menu_AfterSelect);
            this.treeView_Menu.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView_Menu_DragEnter);
            this.treeView_Menu.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView_Menu_ItemDrag);
            this.treeView_Menu.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView_Menu_DragOver);
            // 
            // button_bin
            // 
            this.button_bin.Image = global::OSD.Properties.Resources._1_006;
            this.button_bin.Location = new System.Drawing.Point(401, 27);
            this.button_bin.Name = "button_bin";
            this.button_bin.Size = new System.Drawing.Size(63, 42);
            this.button_bin.TabIndex = 3;
            this.button_bin.UseVisualStyleBackColor = true;
            this.button_bin.Click += new System.EventHandler(this.button_bin_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel_prog,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 516);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(804, 22);
            this.statusStrip1.TabIndex = 14;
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
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            this.toolStripProgressBar1.Visible = false;
            // 
            // button2
            // 
            this.button2.Image = global::OSD.Properties.Resources._1_162;
            this.button2.Location = new System.Drawing.Point(26, 315);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(63, 42);
            this.button2.TabIndex = 15;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click_1);
            // 
            // button3
            // 
            this.button3.Image = global::OSD.Properties.Resources.font;
            this.button3.Location = new System.Drawing.Point(26, 363);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(63, 42);
            this.button3.TabIndex = 13;
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button_open
            // 
            this.button_open.Image = global::OSD.Properties.Resources._1_098;
            this.button_open.Location = new System.Drawing.Point(401, 122);
            this.button_open.Name = "button_open";
            this.button_open.Size = new System.Drawing.Size(63, 42);
            this.button_open.TabIndex = 11;
            this.button_open.UseVisualStyleBackColor = true;
            this.button_open.Visible = false;
            this.button_open.Click += new System.EventHandler(this.button_open_Click);
            // 
            // button1
            // 
            this.button1.Image = global::OSD.Properties.Resources._1_139;
            this.button1.Location = new System.Drawing.Point(401, 170);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(63, 42);
            this.button1.TabIndex = 10;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button_save_Click);
            // 
            // button_right
            // 
            this.button_right.Image = global::OSD.Properties.Resources._1_018;
            this.button_right.Location = new System.Drawing.Point(26, 267);
            this.button_right.Name = "button_right";
            this.button_right.Size = new System.Drawing.Size(63, 42);
            this.button_right.TabIndex = 9;
            this.button_right.UseVisualStyleBackColor = true;
            this.button_right.Click += new System.EventHandler(this.button_right_Click);
            // 
            // button_left
            // 
            this.button_left.Image = global::OSD.Properties.Resources._1_012;
            this.button_left.Location = new System.Drawing.Point(26, 219);
            this.button_left.Name = "button_left";
            this.button_left.Size = new System.Drawing.Size(63, 42);
            this.button_left.TabIndex = 8;
            this.button_left.UseVisualStyleBackColor = true;
            this.button_left.Click += new System.EventHandler(this.button_left_Click);
            // 
            // button_add
            // 
            this.button_add.Image = global::OSD.Properties.Resources._1_001;
            this.button_add.Location = new System.Drawing.Point(26, 27);
            this.button_add.Name = "button_add";
            this.button_add.Size = new System.Drawing.Size(63, 42);
            this.button_add.TabIndex = 7;
            this.button_add.UseVisualStyleBackColor = true;
            this.button_add.Click += new System.EventHandler(this.button_add_Click);
            // 
            // button_del
            // 
            this.button_del.Image = global::OSD.Properties.Resources._1_004;
            this.button_del.Location = new System.Drawing.Point(26, 75);
            this.button_del.Name = "button_del";
            this.button_del.Size = new System.Drawing.Size(63, 42);
            this.button_del.TabIndex = 6;
            this.button_del.UseVisualStyleBackColor = true;
            this.button_del.Click += new System.EventHandler(this.button_del_Click);
            // 
            // button_down
            // 
            this.button_down.Image = global::OSD.Properties.Resources._1_017;
            this.button_down.Location = new System.Drawing.Point(26, 171);
            this.button_down.Name = "button_down";
            this.button_down.Size = new System.Drawing.Size(63, 42);
            this.button_down.TabIndex = 5;
            this.button_down.UseVisualStyleBackColor = true;
            this.button_down.Click += new System.EventHandler(this.button_down_Click);
            // 
            // button_up
            // 
            this.button_up.Image = global::OSD.Properties.Resources._1_028;
            this.button_up.Location = new System.Drawing.Point(26, 123);
            this.button_up.Name = "button_up";
            this.button_up.Size = new System.Drawing.Size(63, 42);
            this.button_up.TabIndex = 4;
            this.button_up.UseVisualStyleBackColor = true;
            this.button_up.Click += new System.EventHandler(this.button_up_Click);
            // 
            // OSD
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(804, 538);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button_open);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button_right);
            this.Controls.Add(this.button_left);
            this.Controls.Add(this.button_add);
            this.Controls.Add(this.button_del);
            this.Controls.Add(this.button_down);
            this.Controls.Add(this.button_up);
            this.Controls.Add(this.button_bin);
            this.Controls.Add(this.treeView_Menu);
            this.Controls.Add(this.dataGridView_Prop);
            this.Controls.Add(this.treeView_Lib);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "OSD";
            this.Text = "OSD";
            this.Load += new System.EventHandler(this.OSD_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OSD_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Prop)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView treeView_Lib;
        private System.Windows.Forms.DataGridView dataGridView_Prop;
        private System.Windows.Forms.TreeView treeView_Menu;
        private System.Windows.Forms.Button button_bin;
        private System.Windows.Forms.Button button_up;
        private System.Windows.Forms.Button button_down;
        private System.Windows.Forms.Button button_del;
        private System.Windows.Forms.Button button_add;
        private System.Windows.Forms.Button button_left;
        private System.Windows.Forms.Button button_right;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button_open;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_prog;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
    }
}
