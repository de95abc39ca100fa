using System;
using System.IO;
using System.Windows.Forms;

namespace BWSE
{
    public partial class PleaseWait : Form
    {
        public PleaseWait()
        {
            InitializeComponent();
        }

        private void button_Rename_Click(object sender, EventArgs e)
        {
            // The count includes files in subfolders.
            int FileCount = Directory.GetFiles(Form1.FilePath, "*.*", SearchOption.AllDirectories).Length; 
            progressBar1.Maximum = FileCount;
            for (int i=1; i<=FileCount; i++)
            {
                // Renames file1 through fileN, so file7 becomes file00007. Numbers with no such
                // file, which other files add to the count, are skipped.
                if (File.Exists(Form1.FilePath + "\\file" + i)) { File.Move(Form1.FilePath + "\\file"+i, Form1.FilePath + "\\file" + (i.ToString("00000"))); }
                label1.Text = "Renaming: file" + i;
                progressBar1.Value = progressBar1.Value + 1;
                this.Update();
            }
            Close();
        }

    }
}
