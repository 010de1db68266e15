/*
 * Splits a semicolon-separated text file, chosen by the first argument or a file dialog, into .txt
 * files in a folder named after the input, grouping each line's third field by its second.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace parcer
{
    class Program
    {
        /// <summary>
        /// OpenFileDialog needs a single-threaded apartment to show.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string filePath = string.Empty;
            string SEPARATOR = ";";
            if (args.Length ==0)
            {
                var ofd =new OpenFileDialog();
                if (ofd.ShowDialog() != DialogResult.OK) return ;
                filePath = ofd.FileName;
            }
            else
            {
                filePath = args[0];
            }
            // The folder name is relative, so it lands in the current working directory.
            var targetDir = Path.GetFileNameWithoutExtension(filePath);
            Directory.CreateDirectory(targetDir);
            using (var sr = new StreamReader(filePath, Encoding.Default))
            {
                while (!sr.EndOfStream)
                {
                    string strLine = sr.ReadLine(); // 读出来的一行数据。有可能是 1;1;123124    2;2;QWTREWT    3;3;123431

                    // ["1", "1", "123124"]
                    var parts = strLine.Split(SEPARATOR.ToCharArray());
                    // Lines with fewer than three fields are skipped, and fields after the third
                    // are ignored.
                    if (parts.Length < 3) continue;
                    // 创建文件
                    using (var sw = new StreamWriter(targetDir + "\\" + Path.GetFileNameWithoutExtension(parts[1]) + ".txt", true, Encoding.Default))
                    {
                        // The file is opened in append mode, so "2;2;QWTREWT" adds QWTREWT to
                        // 2.txt, and a rerun adds it again.
                        sw.WriteLine(parts[2]);
                    }
                }
            }   
         }
    }
}
