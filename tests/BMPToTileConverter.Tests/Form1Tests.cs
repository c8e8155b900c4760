/*
 * Drives the converter's window on its own STA thread, pressing its buttons and answering each
 * file dialog from a Windows Forms timer that polls for the dialog. It then reads the message the
 * form leaves in its text box. Fixture bitmaps are built from the Pixel formula, so the expected
 * tile bytes are computed independently of the converter. Each test gets a fresh temp folder,
 * created in the constructor and deleted with its contents on Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Mono's Windows Forms wants one UI thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BMPToTileConverter.Tests
{
    public class Form1Tests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public Form1Tests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void MainOpensTheWindow()
        {
            string seen = null;
            // The timer is created on the UI thread before Main blocks in Application.Run, and its
            // ticks run inside that loop. Once a visible Form1 exists, a tick records the title
            // and the sorted button texts, then closes the form so Main returns.
            OnUiThread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    Form1 form = Application.OpenForms.OfType<Form1>().FirstOrDefault(f => f.Visible);
                    if (form == null) return;
                    timer.Stop();
                    seen = form.Text + ": " + string.Join(", ", form.Controls.OfType<Button>().Select(b => b.Text).OrderBy(t => t));
                    form.Close();
                };
                timer.Start();
                typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
            });
            Assert.Equal("BMPtoTileConv: Convert, Load BMP", seen);
        }

        [Fact]
        public void LoadAndConvertWritesTheTiles()
        {
            // 160x120 pixels gives 80x60 tiles of 2x2 pixels, which is the 4800 entries expected
            // below.
            string bmp = WriteBmp("picture.bmp", 160, 120), txt = Path.Combine(dir, "tiles.txt");
            OnForm(form =>
            {
                Assert.Equal("", Press(form, "Load BMP", bmp));
                Assert.Equal("Конвертация завершена", Press(form, "Convert", txt));
            });

            string[] lines = File.ReadAllLines(txt);
            Assert.Equal("uint8_t tiles[] = {", lines[0]);
            Assert.Equal("};", lines.Last());
            // The lines between the header and the closing brace are joined before splitting, so
            // values wrapped across lines still parse as one comma-separated hex list.
            int[] tiles = string.Concat(lines.Skip(1).Take(lines.Length - 2)).Split(',')
                .Select(v => Convert.ToInt32(v.Trim(), 16)).ToArray();
            // tile t covers pixels x = 2tx, 2tx+1 of rows y = 2ty, 2ty+1, counted from the top left
            int[] expected = Enumerable.Range(0, 4800).Select(t =>
            {
                int x = t % 80 * 2, y = t / 80 * 2;
                // For example, t = 81 gives x = 2 and y = 2. The four pixels 0, 1, 0, 1 land in
                // bits 3 to 0, which gives 5.
                return Pixel(x, y) << 3 | Pixel(x + 1, y) << 2 | Pixel(x, y + 1) << 1 | Pixel(x + 1, y + 1);
            }).ToArray();
            Assert.Equal(expected, tiles);
        }

        [Fact]
        public void RefusesWhatItCannotConvert()
        {
            // A width of 128 is what makes the form refuse the second file.
            string good = WriteBmp("good.bmp", 160, 120), other = WriteBmp("other.bmp", 128, 120);
            string txt = Path.Combine(dir, "tiles.txt");
            OnForm(form =>
            {
                Assert.Equal("Не выбран корректный файл для конвертации", Press(form, "Convert", txt));
                Press(form, "Load BMP", good);
                // A rejected load after a good one leaves nothing to convert, as the next press
                // shows.
                Assert.Equal("Выбранный файл не соответствует критериям BMP 320x240 1bit", Press(form, "Load BMP", other));
                Assert.Equal("Не выбран корректный файл для конвертации", Press(form, "Convert", txt));
                Press(form, "Load BMP", good);
                Assert.Equal("Не выбран путь для сохранения файла", Press(form, "Convert", null));
            });
            // None of the refused presses may create the output file.
            Assert.False(File.Exists(txt));
        }

        // pixel (x, y) counted from the top left, 1 where it is set
        private static int Pixel(int x, int y) => (x * 3 + y * (y + 1)) % 7 < 3 ? 1 : 0;

        // a 1-bit BMP of Pixel, its rows stored bottom-up as BMP stores them
        private string WriteBmp(string name, int width, int height)
        {
            // BMP rows are padded to 4-byte multiples, so 160 pixels need (191 / 32) * 4 = 20
            // bytes and 128 need 16.
            int stride = (width + 31) / 32 * 4;
            // 62 covers the 14-byte file header, the 40-byte info header and 8 bytes left for the
            // two palette entries. Byte 10 records it as the pixel data offset.
            byte[] bmp = new byte[62 + stride * height];
            bmp[0] = 0x42; bmp[1] = 0x4D;
            BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
            bmp[10] = 62; bmp[14] = 40;
            BitConverter.GetBytes(width).CopyTo(bmp, 18);
            BitConverter.GetBytes(height).CopyTo(bmp, 22);
            bmp[26] = 1; bmp[28] = 1;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    bmp[62 + (height - 1 - y) * stride + x / 8] |= (byte)(Pixel(x, y) << 7 - x % 8);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, bmp);
            return path;
        }

        // Presses a button of the form; the file dialog it opens gets fileName, or is cancelled when it is null.
        // A dialog that opens away from fileName's folder (as in Desktop, when the folder it last saw is gone,
        // where it takes no full path) is first led there. Returns what the message box then says.
        private static string Press(Form1 form, string button, string fileName)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                if (dialog == null) return;
                if (fileName == null)
                {
                    timer.Stop();
                    dialog.CancelButton.PerformClick();
                    return;
                }
                string folder = Path.GetDirectoryName(fileName);
                // If the folder box does not show the target folder's name, the folder is typed
                // and accepted to navigate there. The next tick then types the full file name.
                bool there = dialog.Controls.OfType<ComboBox>().Single(c => c.GetType().Name == "DirComboBox").Text == Path.GetFileName(folder);
                if (there) timer.Stop();
                dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = there ? fileName : folder;
                dialog.AcceptButton.PerformClick();
            };
            timer.Start();
            // PerformClick returns only after the modal dialog closes, and the timer ticks inside
            // the dialog's own loop.
            form.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
            timer.Stop();
            // The form's only text box holds its message.
            return form.Controls.OfType<TextBox>().Single().Text;
        }

        private static void OnForm(Action<Form1> body)
        {
            OnUiThread(() =>
            {
                using (var form = new Form1())
                {
                    form.Show();
                    body(form);
                }
            });
        }

        private static void OnUiThread(Action body)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception e) { error = e; }
            }) { IsBackground = true };
            // Windows Forms file dialogs require a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the window did not finish within a minute");
            // Rethrowing through ExceptionDispatchInfo keeps the UI thread's original stack trace
            // in the test failure.
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
