/*
 * xUnit tests that drive Form1 through its private fields and real modal dialogs, with each test
 * in its own temporary working directory that holds a copy of DSDecmp.exe. MakeFolder fills the
 * data folder with palettes and LZ11 tiles, both derived from their file numbers by Index and
 * Colour. The AssertShows overloads then rebuild the expected 256 by 128 picture from the same
 * formulas. Answer runs an action and answers the dialogs it opens from a timer, so every dialog a
 * test meets must be given an answer, in order. The constructor and Dispose change the
 * process-wide current directory, so the tests must run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Windows Forms tests hang under Mono when they run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BWSE.Tests
{
    /// <summary>
    /// Drives Form1 as Program creates it, in a fresh working directory that holds DSDecmp.exe and
    /// a folder of numbered files.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// The test build's DSDecmp.exe. It is copied into each Root, and MakeFolder also runs it
        /// directly to compress tiles.
        /// </summary>
        static readonly string Tool = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DSDecmp.exe");
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a fresh random folder.
        /// </summary>
        readonly string Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string Data;
        readonly Form1 Form;

        public Form1Tests()
        {
            Data = Path.Combine(Root, "data");
            Directory.CreateDirectory(Data);
            // Mono's file dialogs fall back to the desktop when the folder they remember is gone,
            // and stop with an error when that is missing too.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            // Form1 and the tests use relative names such as "DSDecmp.exe", "temp" and "raw", so
            // the directory must change before the copy and before the form is created.
            Environment.CurrentDirectory = Root;
            File.Copy(Tool, "DSDecmp.exe");
            Form = new Form1();
            Form.Show();
        }

        public void Dispose()
        {
            Form.Dispose();
            // Steps out of Root first, because Root is still the current directory when it is
            // deleted with everything under it.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Root, true);
        }

        [Fact]
        public void PokemonModeEnablesTheVariantBoxesAndLeavingItDisablesThem()
        {
            Assert.True(Get<Button>("button_OpenFolder").Enabled);
            // Before a folder is chosen, Select Folder is the only one of these controls that is
            // usable.
            Assert.False(Get<ComboBox>("comboBox_FileID").Enabled || Get<Button>("button_OpenPNG").Enabled || Get<Button>("button_SavePNG").Enabled);
            var variants = new[] { "checkBox_Sync", "checkBox_Shiny", "checkBox_Back", "checkBox_Female" };
            // Each Tick toggles the box, so the second Tick turns Pokemon mode off again.
            Tick("checkBox_Pokemon");
            Assert.All(variants, name => Assert.True(Get<CheckBox>(name).Enabled));
            Tick("checkBox_Pokemon");
            Assert.All(variants, name => Assert.False(Get<CheckBox>(name).Enabled));
        }

        [Fact]
        public void SelectFolderListsWholeEntriesDrawsTheFirstAndLocksTheFolder()
        {
            // Seven files are fewer than one span of 8, so there is no whole entry. dialogs[0] is
            // the folder dialog and dialogs[1] is the message.
            MakeFolder(7, 8, 1);
            Assert.Equal("No entries found in this folder.", MessageText(OpenFolder(Press("OK"))[1]));
            Assert.True(Get<Button>("button_OpenFolder").Enabled);
            // Twenty-three files make two whole spans, 1 to 8 and 9 to 16; the remaining seven are
            // ignored. Tile position 1 puts tiles at files 2, 10 and 18, so entry 0 is tile 2 with
            // palette 8, the last file of its span.
            MakeFolder(23, 8, 1);
            OpenFolder();
            Assert.Equal(new[] { "000", "001" }, Get<ComboBox>("comboBox_FileID").Items.Cast<string>());
            AssertShows(2, 8);
            Assert.True(Get<ComboBox>("comboBox_FileID").Enabled && Get<Button>("button_OpenPNG").Enabled && Get<Button>("button_SavePNG").Enabled);
            Assert.False(Get<Button>("button_OpenFolder").Enabled || Get<CheckBox>("checkBox_Pokemon").Enabled);
        }

        [Fact]
        public void SelectFolderWithoutDSDecmpClosesTheWindow()
        {
            // Deletes only the copy in Root, not Tool, because the name is relative to the current
            // directory.
            File.Delete("DSDecmp.exe");
            var dialogs = OpenFolder(Press("OK"));
            Assert.Equal("DSDecmp.exe is missing!", MessageText(dialogs[1]));
            Assert.False(Form.Visible);
        }

        [Fact]
        public void UnpaddedFilesAreRenamedOnRequest()
        {
            MakeFolder(16, 8, 1);
            for (int n = 1; n <= 16; n++) File.Move(Path.Combine(Data, "file" + n.ToString("00000")), Path.Combine(Data, "file" + n));
            // Other files, here and in a subfolder, add to the count.
            File.WriteAllText(Path.Combine(Data, "notes.txt"), "");
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(Data, "old")).FullName, "file1"), "");
            // Yes accepts the rename, then Start is pressed on the dialog that follows.
            OpenFolder(Press("Yes"), Press("Start"));
            // GetFiles lists only the top folder, so the subfolder's file1 is left out. The
            // renamed files are back to five-digit names, and notes.txt is untouched.
            Assert.Equal(Enumerable.Range(1, 16).Select(n => "file" + n.ToString("00000")).Concat(new[] { "notes.txt" }), Directory.GetFiles(Data).Select(Path.GetFileName).OrderBy(name => name));
            Assert.Equal(2, Get<ComboBox>("comboBox_FileID").Items.Count);
            AssertShows(2, 8);
        }

        [Fact]
        public void ChoosingAnEntryDrawsItAndReportsTileDataThatIsNotLZ11()
        {
            MakeFolder(24, 8, 1);
            // Replaces the third entry's tile with uncompressed bytes. Its first byte is 0 rather
            // than the LZ11 tag 0x11.
            File.WriteAllBytes(Path.Combine(Data, "file00018"), Tile(18));
            OpenFolder();
            Get<ComboBox>("comboBox_FileID").SelectedIndex = 1;
            AssertShows(10, 16);
            // Selecting the broken entry raises the error as the first dialog.
            var dialogs = Answer(() => Get<ComboBox>("comboBox_FileID").SelectedIndex = 2, Press("OK"));
            Assert.Equal("DSDecmp failed to decompress the file.", MessageText(dialogs[0]));
        }

        [Fact]
        public void BackFemaleAndShinyPickTheirFiles()
        {
            Tick("checkBox_Pokemon");
            // Span 20 with tiles at positions 2, 3, 11 and 12, so entry 1 (files 21 to 40) has
            // tiles 23, 24, 32 and 33 and palettes 39 and 40. The asserts below show the mapping:
            // Back takes 32 or 33 instead of 23 or 24, Female takes the second of each pair, and
            // Shiny takes palette 40 instead of 39.
            MakeFolder(59, 20, 2, 3, 11, 12);
            OpenFolder();
            Assert.Equal(2, Get<ComboBox>("comboBox_FileID").Items.Count);
            Get<ComboBox>("comboBox_FileID").SelectedIndex = 1;
            AssertShows(23, 39);
            Tick("checkBox_Back");
            AssertShows(32, 39);
            Tick("checkBox_Female");
            AssertShows(33, 39);
            Tick("checkBox_Shiny");
            AssertShows(33, 40);
            Tick("checkBox_Back");
            AssertShows(24, 40);
        }

        [Fact]
        public void ExportSavesTheShownImageAsPng()
        {
            MakeFolder(8, 8, 1);
            OpenFolder();
            string path = Path.Combine(Root, "out.png");
            Answer(Get<Button>("button_SavePNG").PerformClick, FileName(path));
            using (var png = new Bitmap(path))
            {
                Assert.Equal(ImageFormat.Png, png.RawFormat);
                // Compares ARGB values pixel by pixel, so the PNG must match the shown image
                // exactly.
                Assert.Equal(Pixels(Get<PictureBox>("pictureBox1").Image), Pixels(png));
            }
        }

        [Fact]
        public void ImportWritesColoursFirstSeenFirstAndTheCompressedPixels()
        {
            MakeFolder(16, 8, 1);
            OpenFolder();
            // A 255-pixel-wide image is refused after the file dialog, and the palette file must
            // stay as it was.
            var dialogs = Answer(Get<Button>("button_OpenPNG").PerformClick, FileName(SavePng((x, y) => Color.Red, 255)), Press("OK"));
            Assert.Equal("The image must be at least 256 by 128 pixels.", MessageText(dialogs[1]));
            Assert.Equal(Palette(8), File.ReadAllBytes(Path.Combine(Data, "file00008")));
            // Sixteen distinct colours, so the tile needs every one of the 16 palette slots.
            var colours = Enumerable.Range(0, 16).Select(k => Color.FromArgb(k * 16 + 7, 200 - k * 9, k * 5 + 1)).ToArray();
            string path = SavePng((x, y) => colours[(x * 3 + y) % 16]);
            Answer(Get<Button>("button_OpenPNG").PerformClick, FileName(path));

            // Row 0 first shows colours 0, 3, 6, ..., so slot s holds colour 3s mod 16.
            byte[] palette = File.ReadAllBytes(Path.Combine(Data, "file00008"));
            // Bytes 0 to 39 are a header, which Palette fills with 0 to 39 so any change to it
            // shows. Slot s is the little-endian 16-bit value at 40 + 2s.
            Assert.Equal(Palette(8).Take(40), palette.Take(40));
            Assert.Equal(Enumerable.Range(0, 16).Select(s => Pack(colours[s * 3 % 16])), Enumerable.Range(0, 16).Select(s => palette[40 + 2 * s] | palette[41 + 2 * s] << 8));
            // Moving to another entry and back redraws entry 0 from the files, so the check covers
            // what was written, not the imported bitmap.
            Get<ComboBox>("comboBox_FileID").SelectedIndex = 1;
            Get<ComboBox>("comboBox_FileID").SelectedIndex = 0;
            // The shown colours are the imported ones cut to 5 bits per channel.
            AssertShows((x, y) => Rounded(colours[(x * 3 + y) % 16]));
        }

        [Fact]
        public void ImportWithSyncPalKeepsThePaletteAndMatchesItsColours()
        {
            Tick("checkBox_Pokemon");
            Tick("checkBox_Sync");
            MakeFolder(40, 20, 2, 3, 11, 12);
            // Slot 5 of palette 19 repeats slot 3.
            string palette = Path.Combine(Data, "file00019");
            byte[] before = File.ReadAllBytes(palette);
            // Slot s sits at bytes 40 + 2s, so slot 3 is at 46 and 47 and slot 5 at 50 and 51.
            before[50] = before[46];
            before[51] = before[47];
            File.WriteAllBytes(palette, before);
            OpenFolder();
            // Slots 3 and 5 now hold the same colour, so an index-5 pixel is expected in slot 3's
            // colour.
            Func<int, int, Color> shown = (x, y) => Rounded(Colour(19, Index(7, x, y) == 5 ? 3 : Index(7, x, y)));
            // Colours of palette 19 in the pattern of tile 7, each channel a little above the
            // palette's, but black, which is in no slot, on some left pixels of row 0.
            string path = SavePng((x, y) => y == 0 && x % 4 == 2 ? Color.Black : Color.FromArgb(shown(x, y).ToArgb() + 0x050307));
            // Rounded colours have the low three bits of each channel at zero, so adding 5 to red,
            // 3 to green and 7 to blue never carries. Pack then drops these bits again; for
            // example, red 0x28 becomes 0x2D and still packs to 5.
            Answer(Get<Button>("button_OpenPNG").PerformClick, FileName(path));
            // With Sync on, the import must leave the palette file unchanged, byte for byte.
            Assert.Equal(before, File.ReadAllBytes(palette));
            Get<ComboBox>("comboBox_FileID").SelectedIndex = 1;
            Get<ComboBox>("comboBox_FileID").SelectedIndex = 0;
            // The black pixels are expected in the colour of palette 19's slot 0.
            AssertShows((x, y) => y == 0 && x % 4 == 2 ? Rounded(Colour(19, 0)) : shown(x, y));
        }

        [Fact]
        public void ClosingRemovesTheScratchFile()
        {
            MakeFolder(8, 8, 1);
            OpenFolder();
            // Opening a folder leaves a file named temp in the working directory, and closing the
            // form must remove it.
            Assert.True(File.Exists("temp"));
            Form.Close();
            Assert.False(File.Exists("temp"));
        }

        // Pixel (x, y) of tile t takes this palette index; colour k of palette p packs 5-bit
        // channels, red lowest. Tile and palette files are made from their own file numbers.
        static int Index(int t, int x, int y) => (x / (t % 5 + 1) + y * t) & 15;
        /// <summary>
        /// Example: palette 19, colour 3 has red (3 + 19) &amp; 31 = 22, green 6 and blue 28.
        /// </summary>
        static int Colour(int p, int k) => (k + p) & 31 | (k * 2 & 31) << 5 | (31 - k) << 10;
        /// <summary>
        /// Keeps the top 5 bits of each 8-bit channel and places red in bits 0 to 4.
        /// </summary>
        static int Pack(Color c) => c.R >> 3 | (c.G >> 3) << 5 | (c.B >> 3) << 10;
        /// <summary>
        /// Widens each 5-bit channel back to 8 bits with the low three bits zero, so
        /// Rounded(Pack(c)) is c with those bits cleared.
        /// </summary>
        static Color Rounded(int c) => Color.FromArgb((c & 31) << 3, (c >> 5 & 31) << 3, (c >> 10 & 31) << 3);
        static Color Rounded(Color c) => Rounded(Pack(c));

        static byte[] Tile(int t)
        {
            // A 48-byte zero header, followed by 256 by 128 pixels at 4 bits each, which is 16384
            // bytes.
            var data = new byte[48 + 16384];
            for (int i = 0; i < 16384; i++)
                data[48 + i] = (byte)(Index(t, i * 2 % 256, i / 128) | Index(t, i * 2 % 256 + 1, i / 128) << 4);
            return data;
        }

        static byte[] Palette(int p)
        {
            // 72 bytes in all. The 16 colours take bytes 40 to 71 and overwrite the counting
            // values there.
            var data = Enumerable.Range(0, 72).Select(i => (byte)i).ToArray();
            for (int k = 0; k < 16; k++) { data[40 + 2 * k] = (byte)Colour(p, k); data[41 + 2 * k] = (byte)(Colour(p, k) >> 8); }
            return data;
        }

        /// <summary>
        /// Writes file00001 to file{count}: in each span of files, those at the tile positions
        /// hold a tile compressed with DSDecmp.exe, the others a palette.
        /// </summary>
        void MakeFolder(int count, int span, params int[] tilePositions)
        {
            for (int n = 1; n <= count; n++)
            {
                string path = Path.Combine(Data, "file" + n.ToString("00000"));
                if (!tilePositions.Contains((n - 1) % span)) { File.WriteAllBytes(path, Palette(n)); continue; }
                // The raw tile goes to a file named raw in the working directory, which is Root.
                // The output path is quoted in case it contains spaces.
                File.WriteAllBytes("raw", Tile(n));
                using (var tool = Process.Start(new ProcessStartInfo(Tool, "-c lz11 raw \"" + path + "\"") { UseShellExecute = false }))
                {
                    tool.WaitForExit();
                    // A non-zero exit means the tile was not written, so the test stops here.
                    Assert.Equal(0, tool.ExitCode);
                }
            }
        }

        /// <summary>
        /// The image is always 128 pixels high; only its width can vary.
        /// </summary>
        string SavePng(Func<int, int, Color> colour, int width = 256)
        {
            // Away from the folder the file dialogs open in: Mono's file view can deadlock while
            // it draws thumbnails of the images it lists.
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Root, "images")).FullName, Path.GetRandomFileName() + ".png");
            using (var image = new Bitmap(width, 128))
            {
                for (int y = 0; y < 128; y++)
                    for (int x = 0; x < width; x++) image.SetPixel(x, y, colour(x, y));
                image.Save(path, ImageFormat.Png);
            }
            return path;
        }

        static int[] Pixels(Image image)
        {
            var bitmap = (Bitmap)image;
            // Reads row by row as ARGB integers, the same order AssertShows builds.
            return Enumerable.Range(0, bitmap.Width * bitmap.Height).Select(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).ToArgb()).ToArray();
        }

        void AssertShows(int tile, int palette) => AssertShows((x, y) => Rounded(Colour(palette, Index(tile, x, y))));

        void AssertShows(Func<int, int, Color> colour)
        {
            var image = Get<PictureBox>("pictureBox1").Image;
            Assert.Equal(new Size(256, 128), image.Size);
            // 32768 is 256 times 128. Pixel i is at x = i % 256 and y = i / 256.
            Assert.Equal(Enumerable.Range(0, 32768).Select(i => colour(i % 256, i / 256).ToArgb()), Pixels(image));
        }

        /// <summary>
        /// Reads a private instance field of Form1 by name; the cast fails if the field has another
        /// type.
        /// </summary>
        T Get<T>(string name) => (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);

        /// <summary>
        /// Calls the protected Control.OnClick through reflection. For a CheckBox with AutoCheck
        /// this toggles Checked and runs its click handlers.
        /// </summary>
        void Tick(string name) => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Get<CheckBox>(name), new object[] { EventArgs.Empty });

        /// <summary>
        /// Clicks Select Folder, chooses Data, then answers the dialogs that follow.
        /// </summary>
        List<Form> OpenFolder(params Action<Form>[] then) => Answer(Get<Button>("button_OpenFolder").PerformClick, new[] { Folder(Data) }.Concat(then).ToArray());

        /// <summary>
        /// Runs an action and answers each dialog it opens, in order; a dialog beyond the answers
        /// is closed and fails the test, and so does an answer that throws. Returns the dialogs.
        /// </summary>
        static List<Form> Answer(Action action, params Action<Form>[] answers)
        {
            var dialogs = new List<Form>();
            Exception failure = null;
            // A Windows Forms timer ticks on the UI thread, so it keeps firing while the action's
            // modal dialog runs its own message loop.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Picks the newest visible modal form. Forms already answered are skipped, so
                    // each dialog is handled only once.
                    var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal && form.Visible);
                    if (dialog == null || dialogs.Contains(dialog)) return;
                    // The answer is chosen by position before the dialog is added. Any dialog
                    // beyond the answers is closed, and the count check below then fails.
                    Action<Form> answer = dialogs.Count < answers.Length ? answers[dialogs.Count] : (Action<Form>)(form => form.Close());
                    dialogs.Add(dialog);
                    // An exception in a BeginInvoke call is lost under Mono, and the dialog stays open.
                    dialog.BeginInvoke(new Action(() =>
                    {
                        try { answer(dialog); }
                        catch (Exception error) { failure = error; dialog.Close(); }
                    }));
                };
                timer.Start();
                action();
            }
            // An error caught inside a dialog is thrown here, once the action has returned.
            if (failure != null) throw failure;
            Assert.Equal(answers.Length, dialogs.Count);
            return dialogs;
        }

        /// <summary>
        /// Clicks the first button with exactly this text. If there is none, First throws, and
        /// Answer records that as the failure.
        /// </summary>
        static Action<Form> Press(string text) => dialog => dialog.Controls.OfType<Button>().First(button => button.Text == text).PerformClick();

        /// <summary>
        /// Reads the message from a private field named msgbox_text on the dialog's type.
        /// </summary>
        static string MessageText(Form messageBox) => (string)messageBox.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(messageBox);

        static Action<Form> FileName(string path) => dialog =>
        {
            // Types the path into the dialog's editable combo box, then clicks the dialog's accept
            // button.
            dialog.Controls.OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            ((Button)dialog.AcceptButton).PerformClick();
        };

        static Action<Form> Folder(string path) => dialog =>
        {
            var tree = dialog.Controls.OfType<TreeView>().First();
            // If no node matches, FindNode gives null and nothing is selected.
            tree.SelectedNode = FindNode(tree.Nodes, path);
            Press("OK")(dialog);
        };

        // Expands the nodes on the way to path; each node's Tag holds its folder, or a name
        // ending in "://" on the virtual ones.
        static TreeNode FindNode(TreeNodeCollection nodes, string path)
        {
            foreach (TreeNode node in nodes)
            {
                string folder = (string)node.Tag;
                if (folder == path) return node;
                // Example: for path /tmp/x/data, node "/" trims to "" and so tests the prefix "/",
                // which matches. Node /tmp then tests "/tmp/", and so on downward. Virtual nodes
                // are always expanded and searched.
                if (!folder.EndsWith("://") && !path.StartsWith(folder.TrimEnd('/') + "/")) continue;
                node.Expand();
                var found = FindNode(node.Nodes, path);
                if (found != null) return found;
            }
            return null;
        }
    }
}
