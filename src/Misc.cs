using System;
using System.IO;
using System.IO.Compression;
using System.Media;
using System.Text;
using System.Windows;

namespace Ec_Link.Helpers
{
    /// <summary>
    /// Sounds, messages, error logging and the project buffer stored in the controller's flash
    /// </summary>
    public static class Misc
    {
        static readonly string AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EC-Link");

        /// <summary>
        /// Where the working project is zipped before a download
        /// </summary>
        public static readonly string zipPath = Path.Combine(AppDataPath, "EcProject.zip");

        /// <summary>
        /// Ends the project in the flash buffer; UploadProjectZip looks for it
        /// </summary>
        public const string ZipEndMark = "@Z1p3nd@";

        public static void PlaySound(string name)
        {
            switch (name)
            {
                case "success":
                    SystemSounds.Asterisk.Play();
                    break;
                case "confirm":
                    SystemSounds.Beep.Play();
                    break;
                case "error":
                    SystemSounds.Hand.Play();
                    break;
                case "load":
                    SystemSounds.Exclamation.Play();
                    break;
            }
        }

        /// <summary>
        /// Tells the user something; view-model code calls this rather than naming MessageBox
        /// </summary>
        public static void ShowMessage(string text, string caption = "EC-Link")
        {
            MessageBox.Show(text, caption);
        }

        /// <summary>
        /// Handles an exception nothing else caught
        /// </summary>
        public static void ProcessExceptions(bool showMessage, bool logToFile, string text)
        {
            if (logToFile)
            {
                Directory.CreateDirectory(AppDataPath);
                File.AppendAllText(Path.Combine(AppDataPath, "ErrorLog.txt"), DateTime.Now + Environment.NewLine + text + Environment.NewLine);
            }
            if (showMessage)
            {
                ShowMessage(text, "Error");
            }
        }

        /// <summary>
        /// Zips the working project file to zipPath
        /// </summary>
        public static void ZipECProjFile()
        {
            File.Delete(zipPath);
            using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            // The project database stays open, so it is read with its writer allowed
            using (FileStream project = new FileStream(ViewModel.WorkingProjectPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (Stream entry = zip.CreateEntry(Path.GetFileName(ViewModel.WorkingProjectPath)).Open())
            {
                project.CopyTo(entry);
            }
        }

        /// <summary>
        /// The zipped project padded to whole transfer blocks, then the end mark, so that the mark
        /// arrives whole in one block of an upload
        /// </summary>
        public static byte[] CreateFlashSaveBuffer()
        {
            byte[] zip = File.ReadAllBytes(zipPath);
            int blockBytes = (int)EcComms.MAX_PROG_WORDS * 2;
            byte[] buffer = new byte[(zip.Length + blockBytes - 1) / blockBytes * blockBytes + ZipEndMark.Length];
            zip.CopyTo(buffer, 0);
            Encoding.ASCII.GetBytes(ZipEndMark).CopyTo(buffer, buffer.Length - ZipEndMark.Length);
            return buffer;
        }

        /// <summary>
        /// Sum of the buffer's 16-bit little-endian words
        /// </summary>
        public static uint CalcChecksum(byte[] buffer)
        {
            uint sum = 0;
            for (int i = 0; i + 1 < buffer.Length; i += 2)
            {
                sum += (uint)(buffer[i] | buffer[i + 1] << 8);
            }
            return sum;
        }
    }
}
