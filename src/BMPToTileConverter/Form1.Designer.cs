namespace BMPToTileConverter
{
    partial class Form1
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
            this.OpenBTN = new System.Windows.Forms.Button();
            this.ConvertBTN = new System.Windows.Forms.Button();
            this.ConsoleTB = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // OpenBTN
            // 
            this.OpenBTN.Location = new System.Drawing.Point(15, 21);
            this.OpenBTN.Name = "OpenBTN";
            this.OpenBTN.Size = new System.Drawing.Size(131, 35);
            this.OpenBTN.TabIndex = 0;
            this.OpenBTN.Text = "Load BMP";
            this.OpenBTN.UseVisualStyleBackColor = true;
            this.OpenBTN.Click += new System.EventHandler(this.OpenBTN_Click);
            // 
            // ConvertBTN
            // 
            this.ConvertBTN.Location = new System.Drawing.Point(175, 21);
            this.ConvertBTN.Name = "ConvertBTN";
            this.ConvertBTN.Size = new System.Drawing.Size(131, 35);
            this.ConvertBTN.TabIndex = 1;
            this.ConvertBTN.Text = "Convert";
            this.ConvertBTN.UseVisualStyleBackColor = true;
            this.ConvertBTN.Click += new System.EventHandler(this.ConvertBTN_Click);
            // 
            // ConsoleTB
            // 
            this.ConsoleTB.Location = new System.Drawing.Point(15, 72);
            this.ConsoleTB.Multiline = true;
            this.ConsoleTB.Name = "ConsoleTB";
            this.ConsoleTB.Size = new System.Drawing.Size(291, 72);
            this.ConsoleTB.TabIndex = 2;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(322, 156);
            this.Controls.Add(this.ConsoleTB);
            this.Controls.Add(this.ConvertBTN);
            this.Controls.Add(this.OpenBTN);
            this.Name = "Form1";
            this.Text = "BMPtoTileConv";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button OpenBTN;
        private System.Windows.Forms.Button ConvertBTN;
        private System.Windows.Forms.TextBox ConsoleTB;
    }
}
