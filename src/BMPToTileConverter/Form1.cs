/*
 * Loads a 1-bit 160x120 BMP, puts its pixel rows in top-to-bottom order, and writes them as a C
 * array of 4800 bytes, each holding one 2x2 pixel block as a value from 0 to 15. The Load handler
 * reads and checks the header, fills barray and sets isAvailable. The Convert handler runs only
 * while that flag is set: it packs barray into 4-bit values, asks for a save path and writes text
 * through HByteToString. Load must come before Convert, and after a successful write the flag is
 * cleared.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BMPToTileConverter
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Header values read in OpenBTN_Click; width is in pixels, so one row takes width / 8
        /// bytes (20 for 160).
        /// </summary>
        private int width;
        private int height;
        private int offset;
        private int color;
        /// <summary>
        /// bmp holds the whole file; barray holds only the 2400 pixel bytes with rows reordered top
        /// to bottom, and is what ConvertBTN_Click reads.
        /// </summary>
        private byte[] bmp;
        private byte[] barray;

        /// <summary>
        /// Set only after a file passes the header check; while it is false, ConvertBTN_Click only
        /// reports an error.
        /// </summary>
        private bool isAvailable = false;

        private OpenFileDialog openFile = new OpenFileDialog();
        private SaveFileDialog saveFile = new SaveFileDialog();
        /// <summary>
        /// Holds the loaded file's path and is later overwritten with the save path.
        /// </summary>
        private string path = "";

        public Form1()
        {
            InitializeComponent();
            openFile.Filter = "Bmp files(*.bmp)|*.bmp|All files(*.*)|*.*";
            saveFile.Filter = "TXT files(*.txt)|*.txt";
        }

        private void OpenBTN_Click(object sender, EventArgs e)
        {
            ConsoleTB.Clear();
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                path = openFile.FileName;       //путь к открытому файлу

                //загрузка bmp файла
                int numBytes;           //количество байт в файле
                FileInfo file_info = new FileInfo(path);
                numBytes = Convert.ToInt32(file_info.Length);
                bmp = new byte[numBytes];
                FileStream fstream = File.OpenRead(path);
                fstream.Read(bmp, 0, numBytes);
                fstream.Close();

                //получение данных bmp файла
                width = bmp[18] | (bmp[19] << 8) | (bmp[20] << 16) | (bmp[21] << 24);           //ширина файла, записывается как 4х байтное дополненное значение
                // For the only accepted width, 160, the remainder is 0, so the value is unchanged.
                width += width % 32;
                height = bmp[22] | (bmp[23] << 8) | (bmp[24] << 16) | (bmp[25] << 24);          //высота файла
                color = bmp[28] | (bmp[29] << 8);          //глубина бита на пиксель
                offset = bmp[10] | (bmp[11] << 8) | (bmp[12] << 16) | (bmp[13] << 24);          //смещение до начала записи

                // Accepts only a 160x120, 1 bit per pixel file starting with the ASCII signature
                // "BM"; anything else leaves isAvailable false.
                if ((width == 160) && (height == 120) && (color == 1) && (bmp[0] == 0x42) && ((bmp[1] == 0x4D)))    //проверка на совпадение с требованием
                {
                    // 160 * 120 / 8 = 2400 bytes: 20 bytes per row and 120 rows; BMP rows are
                    // padded to a multiple of 4 bytes, and 20 already is one, so no padding sits
                    // between rows.
                    barray = new byte[width * height / 8];      //создание массива для записи битов без заголовочной информации
                    byte[] buff = new byte[width * height / 8];
                    for (int i = 0; i < barray.Length; i++)
                        barray[i] = bmp[i + offset];
                    // Reverses row order, since BMP stores the bottom row first: the row starting
                    // at i goes to 2400 - i - 20, so i = 0 lands at 2380, the last row. The
                    // constant 20 equals width / 8 only for width 160.
                    for (int i = 0; i < barray.Length; i += width / 8)
                    {
                        for (int j = 0; j < width / 8; j++)
                        {
                            buff[(barray.Length - i + j) - 20] = barray[j + i];
                        }
                    }
                    for (int i = 0; i < barray.Length; i++)
                        barray[i] = buff[i];
                    isAvailable = true;         //требуется для запрета конвертации неправильных файлов
                }
                else
                {
                    ConsoleTB.Text = "Выбранный файл не соответствует критериям BMP 320x240 1bit";
                    isAvailable = false;        //требуется для запрета конвертации неправильных файлов
                }
            }
        }

        private void ConvertBTN_Click(object sender, EventArgs e)
        {
            ConsoleTB.Clear();
            // j advances four output bytes per input byte pair, so 2400 input bytes fill exactly
            // 4800 output bytes.
            int j = 0;
            byte[] buffer = new byte[4800];
            if (isAvailable)
            {
                //крупные блоки по 20 байт(40 максимального разрешения)
                for (int i = 0; i < barray.Length; i += 40)
                {
                    // i steps two rows (40 bytes) at a time; byte n of the upper row and the byte
                    // 20 further on, directly below it, are split into four 2-bit column pairs,
                    // upper pair in bits 3-2 and lower pair in bits 1-0. Example: upper 0xC0 and
                    // lower 0x40 give buffer[j] = (3 << 2) | 1 = 0x0D and 0 in the other three.
                    for (int n = 0; n < 20; n++)
                    {
                        buffer[j] = Convert.ToByte(((barray[i + n] >> 6) << 2) | (barray[i + n + 20] >> 6));        //00 00
                        // & binds tighter than |, so the lower byte's bits are masked before being
                        // combined.
                        buffer[j + 1] = Convert.ToByte((((barray[i + n] >> 4) & 0x03) << 2) | (barray[i + n + 20] >> 4) & 0x03);        // 00 00 
                        buffer[j + 2] = Convert.ToByte((((barray[i + n] >> 2) & 0x03) << 2) | (barray[i + n + 20] >> 2) & 0x03);
                        buffer[j + 3] = Convert.ToByte(((barray[i + n] & 0x03) << 2) | barray[i + n + 20] & 0x03);
                        j += 4;
                    }

                }
                //запись в txt файл
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    path = saveFile.FileName;       //путь к сохраняемому файлу
                }
                else
                {
                    // Returning here leaves isAvailable set, so Convert can be pressed again
                    // without reloading.
                    ConsoleTB.Text = "Не выбран путь для сохранения файла";
                    return;
                }
                // Creates the file if absent; the StreamWriter below, with append false, then
                // overwrites any existing content.
                FileStream fstream = new FileStream(path, FileMode.OpenOrCreate);
                fstream.Close();
                StreamWriter writer = new StreamWriter(path, false);
                string line = "";
                // WriteLine adds its own line break after the embedded \r\n, so a blank line
                // follows the opening brace.
                writer.WriteLine("uint8_t tiles[] = {\r\n");
                // Writes 300 lines of 16 values; the comma is left out only after index 4799, the
                // last byte.
                for (int i = 0; i < buffer.Length; i += 16)
                {
                    for (int n = 0; n < 16; n++)
                    {
                        line += HByteToString(buffer[i + n]);
                        if (i + n < 4799)
                            line += ", ";
                    }
                    writer.WriteLine(line);
                    line = "";
                }
                writer.WriteLine("};");
                writer.Close();
                ConsoleTB.Text = "Конвертация завершена";
                // Cleared so the same data cannot be converted again without a new load.
                isAvailable = false;
            }
            else
            {
                ConsoleTB.Text = "Не выбран корректный файл для конвертации";
            }
        }
        //HEX байт к строке HEX
        private static string HByteToString(byte data)
        {
            // Each switch covers all 16 nibble values, so the result is always "0x" plus two
            // uppercase digits, e.g. 13 gives "0x0D" and 165 gives "0xA5".
            string temp = "0x";
            switch (data & 0xF0)
            {
                case 0x00: temp += "0"; break;
                case 0x10: temp += "1"; break;
                case 0x20: temp += "2"; break;
                case 0x30: temp += "3"; break;
                case 0x40: temp += "4"; break;
                case 0x50: temp += "5"; break;
                case 0x60: temp += "6"; break;
                case 0x70: temp += "7"; break;
                case 0x80: temp += "8"; break;
                case 0x90: temp += "9"; break;
                case 0xA0: temp += "A"; break;
                case 0xB0: temp += "B"; break;
                case 0xC0: temp += "C"; break;
                case 0xD0: temp += "D"; break;
                case 0xE0: temp += "E"; break;
                case 0xF0: temp += "F"; break;
            }
            switch (data & 0x0F)
            {
                case 0x00: temp += "0"; break;
                case 0x01: temp += "1"; break;
                case 0x02: temp += "2"; break;
                case 0x03: temp += "3"; break;
                case 0x04: temp += "4"; break;
                case 0x05: temp += "5"; break;
                case 0x06: temp += "6"; break;
                case 0x07: temp += "7"; break;
                case 0x08: temp += "8"; break;
                case 0x09: temp += "9"; break;
                case 0x0A: temp += "A"; break;
                case 0x0B: temp += "B"; break;
                case 0x0C: temp += "C"; break;
                case 0x0D: temp += "D"; break;
                case 0x0E: temp += "E"; break;
                case 0x0F: temp += "F"; break;
            }
            return temp;
        }
    }

}
