namespace OSD
{
    partial class SetItem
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox_val = new System.Windows.Forms.TextBox();
            this.textBox_en = new System.Windows.Forms.TextBox();
            this.textBox_item_idx = new System.Windows.Forms.TextBox();
            this.textBox_item_en = new System.Windows.Forms.TextBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "值";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "使能";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 69);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "选项索引";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 96);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "选项使能";
            // 
            // textBox_val
            // 
            this.textBox_val.Location = new System.Drawing.Point(80, 12);
            this.textBox_val.Name = "textBox_val";
            this.textBox_val.Size = new System.Drawing.Size(120, 21);
            this.textBox_val.TabIndex = 1;
            // 
            // textBox_en
            // 
            this.textBox_en.Location = new System.Drawing.Point(80, 39);
            this.textBox_en.Name = "textBox_en";
            this.textBox_en.Size = new System.Drawing.Size(120, 21);
            this.textBox_en.TabIndex = 3;
            // 
            // textBox_item_idx
            // 
            this.textBox_item_idx.Location = new System.Drawing.Point(80, 66);
            this.textBox_item_idx.Name = "textBox_item_idx";
            this.textBox_item_idx.Size = new System.Drawing.Size(120, 21);
            this.textBox_item_idx.TabIndex = 5;
            // 
            // textBox_item_en
            // 
            this.textBox_item_en.Location = new System.Drawing.Point(80, 93);
            this.textBox_item_en.Name = "textBox_item_en";
            this.textBox_item_en.Size = new System.Drawing.Size(120, 21);
            this.textBox_item_en.TabIndex = 7;
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(24, 127);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 8;
            this.button_ok.Text = "确定";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(117, 127);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 9;
            this.button_cancel.Text = "取消";
            this.button_cancel.UseVisualStyleBackColor = true;
            // 
            // SetItem
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(216, 162);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.textBox_item_en);
            this.Controls.Add(this.textBox_item_idx);
            this.Controls.Add(this.textBox_en);
            this.Controls.Add(this.textBox_val);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetItem";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选项设置";
            this.Load += new System.EventHandler(this.SetItem_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox textBox_val;
        public System.Windows.Forms.TextBox textBox_en;
        public System.Windows.Forms.TextBox textBox_item_idx;
        public System.Windows.Forms.TextBox textBox_item_en;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_cancel;
    }
}
