namespace KTOI
{
    partial class Profilesel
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
            this.CLBprofiles = new System.Windows.Forms.CheckedListBox();
            this.Btnok = new System.Windows.Forms.Button();
            this.Btncancel = new System.Windows.Forms.Button();
            this.SFDprofile = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // CLBprofiles
            // 
            this.CLBprofiles.CheckOnClick = true;
            this.CLBprofiles.FormattingEnabled = true;
            this.CLBprofiles.Location = new System.Drawing.Point(12, 12);
            this.CLBprofiles.Name = "CLBprofiles";
            this.CLBprofiles.Size = new System.Drawing.Size(260, 184);
            this.CLBprofiles.TabIndex = 0;
            // 
            // Btnok
            // 
            this.Btnok.Location = new System.Drawing.Point(116, 206);
            this.Btnok.Name = "Btnok";
            this.Btnok.Size = new System.Drawing.Size(75, 23);
            this.Btnok.TabIndex = 1;
            this.Btnok.Text = "OK";
            this.Btnok.UseVisualStyleBackColor = true;
            this.Btnok.Click += new System.EventHandler(this.Btnok_Click);
            // 
            // Btncancel
            // 
            this.Btncancel.Location = new System.Drawing.Point(197, 206);
            this.Btncancel.Name = "Btncancel";
            this.Btncancel.Size = new System.Drawing.Size(75, 23);
            this.Btncancel.TabIndex = 2;
            this.Btncancel.Text = "Cancel";
            this.Btncancel.UseVisualStyleBackColor = true;
            this.Btncancel.Click += new System.EventHandler(this.Btncancel_Click);
            // 
            // SFDprofile
            // 
            this.SFDprofile.Filter = "Profile Files|*.dat";
            // 
            // Profilesel
            // 
            this.AcceptButton = this.Btnok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Btncancel;
            this.ClientSize = new System.Drawing.Size(284, 241);
            this.Controls.Add(this.Btncancel);
            this.Controls.Add(this.Btnok);
            this.Controls.Add(this.CLBprofiles);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Profilesel";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select profiles";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Profilesel_FormClosing);
            this.VisibleChanged += new System.EventHandler(this.Profilesel_VisibleChanged);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckedListBox CLBprofiles;
        private System.Windows.Forms.Button Btnok;
        private System.Windows.Forms.Button Btncancel;
        private System.Windows.Forms.SaveFileDialog SFDprofile;
    }
}
