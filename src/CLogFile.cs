using System;
using System.IO;

namespace BelleTia
{
    /// <summary>
    /// This class performs logging
    /// </summary>
    public class CLogFile
    {
        Dashboard m_dashboard;
        string m_output_dir;
	
        public void init(Dashboard mainForm)
        {
            m_dashboard = mainForm;

            // Logs go to the install directory, so CRegHelper.Init must already have run,
            // otherwise the path is null.
            m_output_dir = m_dashboard.getRegHelperInstance().GetInstallDirectory();
        }

        public void LogFile(string data)
        {
            StreamWriter writeToFile;

            // This text is always added, making the file longer over time
            // if it is not deleted.
            
            string logFileName = Path.Combine(m_output_dir, "logfile.txt");
            // Creates the file on first use and appends afterwards. Each call adds a timestamp
            // line and a data line, and the file is never truncated.
            if (!File.Exists(logFileName))
                writeToFile = new StreamWriter(logFileName);
            else
                writeToFile = File.AppendText(logFileName);
            try
            {
                writeToFile.WriteLine("Data Time:" + DateTime.Now);
                writeToFile.WriteLine(data);
            }
            finally
            {
                writeToFile.Close();
            }
        }
    }
}
