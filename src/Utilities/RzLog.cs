namespace Ixtelin.GamerAIOGenerator.Utilities
{
    using System;
    using System.IO;

    /// <summary>
    /// The program's log: one time-stamped line a call. Until SetUp opens the file, Debug writes
    /// nothing.
    /// </summary>
    public class RzLog : RzSingleton<RzLog>
    {
        private StreamWriter writer;
        private object writeLock = new Object();

        private RzLog()
        {
        }

        public static void SetUp()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ixtelin", "GamerAIOGenerator");
            Directory.CreateDirectory(folder);
            lock (Instance.writeLock)
            {
                Instance.writer = new StreamWriter(Path.Combine(folder, RzUtils.GetDatetimeFilename() + ".log"), true);
                Instance.writer.AutoFlush = true;
            }
        }

        public void Debug(string format, params object[] args)
        {
            lock (this.writeLock)
            {
                if (this.writer != null)
                {
                    this.writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1}", DateTime.Now, String.Format(format, args));
                }
            }
        }
    }
}
