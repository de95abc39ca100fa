/*
 * Edits 4-bit, 16-colour images stored as numbered files in a chosen folder: an LZ11-compressed
 * tile file, unpacked and repacked by the external DSDecmp.exe, and an uncompressed palette file.
 * Choosing a folder fills the entry list. Selecting an entry or toggling a variant box runs
 * LoadData, which works out both file names, decompresses the tile file into "temp", copies both
 * files into memory streams and calls DrawImage to render a 256 by 128 bitmap. Importing goes the
 * other way: it builds or reuses a palette, packs the image into the tile stream, writes the
 * palette file and recompresses the tile data under the original name. Import and export use the
 * streams, paths and bitmap that the last load left behind.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace BWSE
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Folder chosen by the user. It is static so the rename dialog can read it, and every
        /// entry file name is built from it.
        /// </summary>
        public static string FilePath;
        /// <summary>
        /// Decompressed tile data of the current entry. Pixel bytes start at offset 48, and an
        /// import leaves the bytes around them as loaded.
        /// </summary>
        MemoryStream RGCNFile = new MemoryStream();
        /// <summary>
        /// Palette file of the current entry, with sixteen 2-byte colours starting at offset 40.
        /// </summary>
        MemoryStream RLCNFile = new MemoryStream();
        string RGCNPath = "";
        string RLCNPath = "";
        /// <summary>
        /// The image that is shown and exported. DrawImage or an imported PNG replaces it, and the
        /// old one is disposed first.
        /// </summary>
        Bitmap bm = new Bitmap(1, 1);
        /// <summary>
        /// Scratch cursor and byte shared by the drawing and import loops. Each loop resets them
        /// before use.
        /// </summary>
        uint PixelX;
        uint PixelY;
        byte CurrentByte;
        bool OpenRGCN;
        bool OpenRLCN;
        
        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Saves whatever bm holds at the time: the image drawn from the loaded files, or the last
        /// imported PNG.
        /// </summary>
        private void button_SavePNG_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "Save PNG Image";
            saveFileDialog.Filter = "PNG Image File (*.png)|*.png";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                bm.Save(saveFileDialog.FileName);
            }
        }

        private void button_OpenPNG_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Open PNG Image";
            openFileDialog.Filter = "PNG Image File (*.png)|*.png";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The image must be at least 256 by 128 pixels, because pixels up to (255, 127)
                // are read below. Reading it from memory leaves the file unlocked.
                Bitmap png = (Bitmap)Image.FromStream(new MemoryStream(File.ReadAllBytes(openFileDialog.FileName)));
                if (png.Width < 256 || png.Height < 128) { png.Dispose(); MessageBox.Show("The image must be at least 256 by 128 pixels."); return; }
                bm.Dispose();
                bm = png;
                pictureBox1.Image = null;
                pictureBox1.Invalidate();
                pictureBox1.Image = bm;

                // Every slot starts as transparent white, which marks it as free while the palette
                // is built. A slot still free at the end is written as 0x7FFF, because alpha is
                // dropped and 255 >> 3 is 31 for each channel.
                Color[] Palette = new Color[16];
                for (int i = 0; i < 16; i++)
                    Palette[i] = Color.FromArgb(0, 255, 255, 255);
                ushort PalValue = 0;
                PixelX = 0;
                PixelY =0;
                Boolean Found = false;
                // With Sync Pal the palette file is kept. It is reloaded from RLCNPath, decoded as
                // in DrawImage and written back unchanged, and the pixels are matched to it.
                if (checkBox_Sync.Checked)
                {
                    RLCNFile = new MemoryStream();
                    byte[] PalBuffer = File.ReadAllBytes(RLCNPath);
                    RLCNFile.Write(PalBuffer, 0, PalBuffer.Length);
                    RLCNFile.Position = 40;
                    for (int i = 0; i < 16; i++)
                    {
                        PalValue = (ushort)(RLCNFile.ReadByte() + (RLCNFile.ReadByte() << 8));
                        Palette[i] = Color.FromArgb((PalValue & 31) << 3, ((PalValue >> 5) & 31) << 3, ((PalValue >> 10) & 31) << 3);
                    }
                }
                else
                {
                    // Scans all 32768 pixels of the 256 by 128 area in row order and puts each new
                    // colour in the first free slot. Setting j to 16 ends the inner loop. Once all
                    // 16 slots are taken, any further colour gets no slot.
                    for (int i = 0; i <= 32767; i++)
                    {
                        Found = false;
                        for (int j = 0; j < 16; j++)
                        {
                            if (Palette[j] == bm.GetPixel((int)PixelX, (int)PixelY))
                            {
                                Found = true;
                                j = 16;
                            }
                        }
                        if (Found == false)
                        {
                            for (int j = 0; j < 16; j++)
                            {
                                if (Palette[j] == Color.FromArgb(0, 255, 255, 255))
                                {
                                    Palette[j] = bm.GetPixel((int)PixelX, (int)PixelY);
                                    j = 16;
                                }
                            }
                        }
                        PixelX += 1;
                        if (PixelX == 256)
                        {
                            PixelX = 0;
                            PixelY += 1;
                        }
                    }
                    // Overwrites only the 32 palette bytes in the loaded stream, so the bytes
                    // before offset 40 and after the palette stay as they were.
                    RLCNFile.Position = 40;
                    for (int i = 0; i < 16; i++)
                    {
                        // Packs each colour into 15 bits by dropping the low 3 bits of each
                        // channel: red in bits 0-4, green in 5-9, blue in 10-14. For example,
                        // (255, 128, 0) gives 31 + (16 << 5) = 543, which is 0x021F.
                        PalValue = (ushort)((Palette[i].R >> 3) + ((Palette[i].G >> 3) << 5) + ((Palette[i].B >> 3) << 10));
                        // Written little-endian. The subtraction keeps the low byte, so 0x021F is
                        // stored as 0x1F followed by 0x02.
                        RLCNFile.WriteByte((byte)(PalValue - ((PalValue >> 8) << 8)));
                        RLCNFile.WriteByte((byte)(PalValue >> 8));
                    }
                }

                // Each byte holds two pixels of a row, so 16384 bytes cover 256 by 128 pixels.
                RGCNFile.Position = 48;
                PixelX = 0;
                PixelY = 0;
                Color NewC;
                byte TileColor = 0;
                for (int i = 0; i < 16384; i++)
                {
                    // A colour that matches no slot gets index 0.
                    TileColor = 0;
                    NewC = bm.GetPixel((int)PixelX, (int)PixelY);
                    // Colours read from the palette file are multiples of 8 in each channel, so
                    // the pixel's low 3 bits are cleared to let it match. For example, red 253
                    // becomes 248.
                    if (checkBox_Sync.Checked) { NewC = Color.FromArgb((NewC.R >> 3) << 3, (NewC.G >> 3) << 3, (NewC.B >> 3) << 3); }
                    for (int j = 0; j < 16; j++)
                    {
                        // The loop has no break, so if two slots hold the same colour the later
                        // slot wins.
                        if (NewC == Palette[j]) { TileColor = (byte)j; }
                    }
                    PixelX += 1;
                    NewC = bm.GetPixel((int)PixelX, (int)PixelY);
                    if (checkBox_Sync.Checked) { NewC = Color.FromArgb((NewC.R >> 3) << 3, (NewC.G >> 3) << 3, (NewC.B >> 3) << 3); }
                    for (int j = 0; j < 16; j++)
                    {
                        // The right pixel of the pair goes in the high nibble and the left pixel
                        // stays in the low nibble, which is the layout DrawImage reads back.
                        if (NewC == Palette[j]) { TileColor = (byte)((TileColor & 15) + j * 16); }
                    }
                    
                    PixelX += 1;
                    RGCNFile.WriteByte(TileColor);
                    if (PixelX == 256)
                    {
                        PixelX = 0;
                        PixelY += 1;
                    }
                }
                

                // The raw tile data goes to "temp" and the original tile file is deleted, then
                // DSDecmp compresses "temp" with LZ11 back under the original name. The palette
                // file is written uncompressed.
                File.WriteAllBytes("temp", RGCNFile.ToArray());
                File.WriteAllBytes(RLCNPath, RLCNFile.ToArray());
                File.Delete(RGCNPath);
                ProcessStartInfo procStartInfo = new ProcessStartInfo();
                procStartInfo.CreateNoWindow = true;
                procStartInfo.UseShellExecute = false;
                procStartInfo.FileName = "DSDecmp.exe";
                procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                procStartInfo.Arguments = "-c lz11 temp \"" + RGCNPath + "\"";
                // Waits for the tool to exit. Its exit code is not checked.
                using (Process process = Process.Start(procStartInfo)) { process.WaitForExit(); }
            }
        }

        /// <summary>
        /// Decodes the palette from RLCNFile and the pixels from RGCNFile into a new 256 by 128
        /// bitmap and shows it. Both streams must already be loaded. Each is repositioned here, so
        /// its earlier position does not matter.
        /// </summary>
        private void DrawImage()
        {
            Color[] Palette = new Color[16];
            ushort PalValue = 0;
            RLCNFile.Position = 40;
            for(int i=0;i<16;i++)
            {
                // Each colour is two little-endian bytes with 5 bits per channel. Shifting left by
                // 3 scales 0..31 to 0..248, so 0x7FFF becomes (248, 248, 248).
                PalValue = (ushort)(RLCNFile.ReadByte() + (RLCNFile.ReadByte() << 8));
                Palette[i] = Color.FromArgb((PalValue & 31) << 3, ((PalValue >> 5) & 31) << 3, ((PalValue >> 10) & 31) << 3);
            }
            bm.Dispose();
            bm = new Bitmap(256, 128);
            CurrentByte = 0;
            RGCNFile.Position = 48;
            PixelX = 0;
            PixelY = 0;
            for (int i = 0; i < 16384; i++)
            {
                CurrentByte = (byte)RGCNFile.ReadByte();
                // The high nibble is the right pixel (x + 1) and the low nibble the left pixel
                // (x), so byte 0x3A paints x with slot 10 and x + 1 with slot 3. Rebuilding the
                // colour from RGB makes every drawn pixel opaque.
                bm.SetPixel((int)PixelX + 1, (int)PixelY, Color.FromArgb(Palette[CurrentByte >> 4].R, Palette[CurrentByte >> 4].G, Palette[CurrentByte >> 4].B));
                // The subtraction leaves the low nibble, the same as CurrentByte & 15.
                CurrentByte = (byte)(CurrentByte - ((CurrentByte >> 4) << 4));
                bm.SetPixel((int)PixelX, (int)PixelY, Color.FromArgb(Palette[CurrentByte].R, Palette[CurrentByte].G, Palette[CurrentByte].B));
                PixelX += 2;
                if(PixelX==256)
                {
                    PixelX = 0;
                    PixelY += 1;
                }
            }
            pictureBox1.Image = bm;
        }

        void LoadData()
        {
            int Offset;
            int Tile;
            int PaletteN;

            // Nothing is loaded until a folder is opened and an entry chosen.
            if (comboBox_FileID.SelectedIndex < 0) { return; }
            // Each Pokemon entry spans 20 consecutive files and every other entry spans 8. Tile
            // and PaletteN pick files within the entry according to the Back, Female and Shiny
            // boxes.
            if (checkBox_Pokemon.Checked == true)
            {
                Offset = 20;
                if (checkBox_Back.Checked == true) {
                    if (checkBox_Female.Checked == true) { Tile = 12; }
                    else { Tile = 11; }
                }
                else {
                    if (checkBox_Female.Checked == true) { Tile = 3; }
                    else { Tile = 2; }
                }
                if (checkBox_Shiny.Checked == true) { PaletteN = 19; }
                else { PaletteN = 18; }
            }
            else
            {
                Offset = 8;
                Tile = 1;
                PaletteN = 7;
            }
            // File numbers are 1-based and five digits wide. Entry 3 with Back, Female and Shiny
            // checked gives 3 * 20 + 12 + 1 = 73 (file00073) and 3 * 20 + 19 + 1 = 80 (file00080).
            // Without Pokemon, entry 2 gives file00018 and file00024.
            RGCNPath = FilePath + "\\file" + ((((comboBox_FileID.SelectedIndex) * Offset) + Tile + 1).ToString("00000"));
            RLCNPath = FilePath + "\\file" + ((((comboBox_FileID.SelectedIndex) * Offset) + PaletteN + 1).ToString("00000"));
            // A stale "temp" is removed first, so its presence afterwards shows that decompression
            // produced output.
            if (File.Exists("temp")) { File.Delete("temp"); }
            ProcessStartInfo procStartInfo = new ProcessStartInfo();
            procStartInfo.CreateNoWindow = true;
            procStartInfo.UseShellExecute = false;
            procStartInfo.FileName = "DSDecmp.exe";
            procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            procStartInfo.Arguments = "-d -f lz11 \"" + RGCNPath + "\" temp";
            using (Process process = Process.Start(procStartInfo)) { process.WaitForExit(); }
            if (File.Exists("temp"))
            {
                // Both files are copied whole into new memory streams and the readers are closed,
                // so later edits happen in memory and the files are not held open.
                var fs = File.OpenRead("temp");
                var reader = new BinaryReader(fs);
                RGCNFile = new MemoryStream();
                RGCNFile.Position = 0L;
                byte[] buffer = new byte[reader.BaseStream.Length];
                reader.Read(buffer, 0, (int)reader.BaseStream.Length);
                RGCNFile.Write(buffer, 0, (int)reader.BaseStream.Length);
                reader.Close();
                fs = File.OpenRead(RLCNPath);
                reader = new BinaryReader(fs);
                RLCNFile = new MemoryStream();
                RLCNFile.Position = 0L;
                buffer = new byte[reader.BaseStream.Length];
                reader.Read(buffer, 0, (int)reader.BaseStream.Length);
                RLCNFile.Write(buffer, 0, (int)reader.BaseStream.Length);
                reader.Close();
                DrawImage();
            }
            else { MessageBox.Show("DSDecmp failed to decompress the file."); }
        }

        /// <summary>
        /// Opens a folder, offers to rename unpadded file names and fills the entry list. It then
        /// locks the folder and Pokemon choices so the entry numbering stays tied to the Offset
        /// used here.
        /// </summary>
        private void button_OpenFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                if (File.Exists("temp")) { File.Delete("temp"); }
                // DSDecmp.exe is looked up by a relative name, so it must be in the working
                // directory. Without it the form closes.
                if (!File.Exists("DSDecmp.exe"))
                {
                    MessageBox.Show("DSDecmp.exe is missing!", "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    this.Close();
                    return;
                }
                comboBox_FileID.Items.Clear();
                FilePath = folderBrowserDialog.SelectedPath;
                // LoadData builds five-digit names, so a folder that uses file1-style names is
                // renamed in the modal PleaseWait dialog before entries are counted.
                if (File.Exists(FilePath + "\\file1"))
                {
                    if (MessageBox.Show("file1 found, but needs to be file00001 to be repacked properly with Kiwi.ds.\n\nDo you want to rename all files now?", "Invalid File Format",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        Form Renaming = new PleaseWait();
                        Renaming.ShowDialog();
                    }
                }
                int Offset;
                if (checkBox_Pokemon.Checked == true) { Offset = 20; }
                else { Offset = 8; }
                string[] Files = Directory.GetFiles(folderBrowserDialog.SelectedPath, "*.*");
                // The number of entries is the file count divided by the files per entry, rounded
                // down. For example, 165 files with Offset 8 give entries 000 to 019.
                for (int i = 0; i < Files.Length / Offset; i++) { comboBox_FileID.Items.Add(i.ToString("000")); }
                if (comboBox_FileID.Items.Count == 0) { MessageBox.Show("No entries found in this folder."); return; }
                // Setting the index raises SelectedIndexChanged, which loads and draws entry 000.
                comboBox_FileID.SelectedIndex = 0;
                comboBox_FileID.Enabled = true;
                button_OpenPNG.Enabled = true;
                button_SavePNG.Enabled = true;
                button_OpenFolder.Enabled = false;
                checkBox_Pokemon.Enabled = false;
            }
        }

        private void comboBox_FileID_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// The variant boxes only apply to Pokemon entries, so they are enabled only while this box
        /// is checked. Sync Pal has no change handler, so toggling it does not reload the entry.
        /// </summary>
        private void checkBox_Pokemon_CheckedChanged(object sender, EventArgs e)
        {
            if(checkBox_Pokemon.Checked)
            {
                checkBox_Shiny.Enabled = true;
                checkBox_Back.Enabled = true;
                checkBox_Female.Enabled = true;
                checkBox_Sync.Enabled = true;
            }
            else
            {
                checkBox_Shiny.Enabled = false;
                checkBox_Back.Enabled = false;
                checkBox_Female.Enabled = false;
                checkBox_Sync.Enabled = false;
            }
        }

        /// <summary>
        /// Each variant box selects different files, so the entry is reloaded. LoadData returns at
        /// once if no entry is selected yet.
        /// </summary>
        private void checkBox_Shiny_CheckedChanged(object sender, EventArgs e)
        {
            LoadData();
        }

        private void checkBox_Back_CheckedChanged(object sender, EventArgs e)
        {
            LoadData();
        }

        private void checkBox_Female_CheckedChanged(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Removes the scratch file left by decompression or compression.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (File.Exists("temp")) { File.Delete("temp"); }
        }
    }
}
