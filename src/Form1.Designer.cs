namespace BWSE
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
            this.button_OpenPNG = new System.Windows.Forms.Button();
            this.button_SavePNG = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.comboBox_FileID = new System.Windows.Forms.ComboBox();
            this.button_OpenFolder = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBox_Pokemon = new System.Windows.Forms.CheckBox();
            this.checkBox_Shiny = new System.Windows.Forms.CheckBox();
            this.checkBox_Back = new System.Windows.Forms.CheckBox();
            this.checkBox_Female = new System.Windows.Forms.CheckBox();
            this.checkBox_Sync = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // button_OpenPNG
            // 
            this.button_OpenPNG.Enabled = false;
            this.button_OpenPNG.Location = new System.Drawing.Point(12, 74);
            this.button_OpenPNG.Name = "button_OpenPNG";
            this.button_OpenPNG.Size = new System.Drawing.Size(256, 23);
            this.button_OpenPNG.TabIndex = 17;
            this.button_OpenPNG.Text = "Import Image";
            this.button_OpenPNG.UseVisualStyleBackColor = true;
            this.button_OpenPNG.Click += new System.EventHandler(this.button_OpenPNG_Click);
            // 
            // button_SavePNG
            // 
            this.button_SavePNG.Enabled = false;
            this.button_SavePNG.Location = new System.Drawing.Point(12, 103);
            this.button_SavePNG.Name = "button_SavePNG";
            this.button_SavePNG.Size = new System.Drawing.Size(256, 23);
            this.button_SavePNG.TabIndex = 19;
            this.button_SavePNG.Text = "Export Image";
            this.button_SavePNG.UseVisualStyleBackColor = true;
            this.button_SavePNG.Click += new System.EventHandler(this.button_SavePNG_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox1.Location = new System.Drawing.Point(12, 132);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(256, 128);
            this.pictureBox1.TabIndex = 18;
            this.pictureBox1.TabStop = false;
            // 
            // comboBox_FileID
            // 
            this.comboBox_FileID.Enabled = false;
            this.comboBox_FileID.FormattingEnabled = true;
            this.comboBox_FileID.Location = new System.Drawing.Point(58, 22);
            this.comboBox_FileID.Name = "comboBox_FileID";
            this.comboBox_FileID.Size = new System.Drawing.Size(57, 21);
            this.comboBox_FileID.TabIndex = 22;
            this.comboBox_FileID.SelectedIndexChanged += new System.EventHandler(this.comboBox_FileID_SelectedIndexChanged);
            // 
            // button_OpenFolder
            // 
            this.button_OpenFolder.Location = new System.Drawing.Point(12, 45);
            this.button_OpenFolder.Name = "button_OpenFolder";
            this.button_OpenFolder.Size = new System.Drawing.Size(256, 23);
            this.button_OpenFolder.TabIndex = 23;
            this.button_OpenFolder.Text = "Select Folder";
            this.button_OpenFolder.UseVisualStyleBackColor = true;
            this.button_OpenFolder.Click += new System.EventHandler(this.button_OpenFolder_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 13);
            this.label1.TabIndex = 24;
            this.label1.Text = "File ID:";
            // 
            // checkBox_Pokemon
            // 
            this.checkBox_Pokemon.AutoSize = true;
            this.checkBox_Pokemon.Location = new System.Drawing.Point(47, 4);
            this.checkBox_Pokemon.Name = "checkBox_Pokemon";
            this.checkBox_Pokemon.Size = new System.Drawing.Size(71, 17);
            this.checkBox_Pokemon.TabIndex = 25;
            this.checkBox_Pokemon.Text = "Pokemon";
            this.checkBox_Pokemon.UseVisualStyleBackColor = true;
            this.checkBox_Pokemon.CheckedChanged += new System.EventHandler(this.checkBox_Pokemon_CheckedChanged);
            // 
            // checkBox_Shiny
            // 
            this.checkBox_Shiny.AutoSize = true;
            this.checkBox_Shiny.Enabled = false;
            this.checkBox_Shiny.Location = new System.Drawing.Point(198, 4);
            this.checkBox_Shiny.Name = "checkBox_Shiny";
            this.checkBox_Shiny.Size = new System.Drawing.Size(52, 17);
            this.checkBox_Shiny.TabIndex = 26;
            this.checkBox_Shiny.Text = "Shiny";
            this.checkBox_Shiny.UseVisualStyleBackColor = true;
            this.checkBox_Shiny.CheckedChanged += new System.EventHandler(this.checkBox_Shiny_CheckedChanged);
            // 
            // checkBox_Back
            // 
            this.checkBox_Back.AutoSize = true;
            this.checkBox_Back.Enabled = false;
            this.checkBox_Back.Location = new System.Drawing.Point(198, 24);
            this.checkBox_Back.Name = "checkBox_Back";
            this.checkBox_Back.Size = new System.Drawing.Size(51, 17);
            this.checkBox_Back.TabIndex = 27;
            this.checkBox_Back.Text = "Back";
            this.checkBox_Back.UseVisualStyleBackColor = true;
            this.checkBox_Back.CheckedChanged += new System.EventHandler(this.checkBox_Back_CheckedChanged);
            // 
            // checkBox_Female
            // 
            this.checkBox_Female.AutoSize = true;
            this.checkBox_Female.Enabled = false;
            this.checkBox_Female.Location = new System.Drawing.Point(121, 24);
            this.checkBox_Female.Name = "checkBox_Female";
            this.checkBox_Female.Size = new System.Drawing.Size(60, 17);
            this.checkBox_Female.TabIndex = 28;
            this.checkBox_Female.Text = "Female";
            this.checkBox_Female.UseVisualStyleBackColor = true;
            this.checkBox_Female.CheckedChanged += new System.EventHandler(this.checkBox_Female_CheckedChanged);
            // 
            // checkBox_Sync
            // 
            this.checkBox_Sync.AutoSize = true;
            this.checkBox_Sync.Enabled = false;
            this.checkBox_Sync.Location = new System.Drawing.Point(121, 4);
            this.checkBox_Sync.Name = "checkBox_Sync";
            this.checkBox_Sync.Size = new System.Drawing.Size(68, 17);
            this.checkBox_Sync.TabIndex = 29;
            this.checkBox_Sync.Text = "Sync Pal";
            this.checkBox_Sync.UseVisualStyleBackColor = true;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(280, 272);
            this.Controls.Add(this.checkBox_Sync);
            this.Controls.Add(this.checkBox_Female);
            this.Controls.Add(this.checkBox_Back);
            this.Controls.Add(this.checkBox_Shiny);
            this.Controls.Add(this.checkBox_Pokemon);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button_OpenFolder);
            this.Controls.Add(this.comboBox_FileID);
            this.Controls.Add(this.button_OpenPNG);
            this.Controls.Add(this.button_SavePNG);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BWSE 2.0";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button_OpenPNG;
        private System.Windows.Forms.Button button_SavePNG;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ComboBox comboBox_FileID;
        private System.Windows.Forms.Button button_OpenFolder;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBox_Pokemon;
        private System.Windows.Forms.CheckBox checkBox_Shiny;
        private System.Windows.Forms.CheckBox checkBox_Back;
        private System.Windows.Forms.CheckBox checkBox_Female;
        private System.Windows.Forms.CheckBox checkBox_Sync;
    }
}
