using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;

namespace BelleTia
{
    /// <summary>
    /// This Helper class is used to hold various support methods
    /// </summary>
    public class CodeHelper
    {
        private string m_ServerURL;
        /// <summary>
        /// One gibibyte in bytes, used as a divisor for sizes.
        /// </summary>
        public double uGB = 1024.0 * 1024.0 * 1024.0;    // 1073741824.0
        public string strProcessName = "BelleTia";
        Dashboard m_dashboard;
        [DllImport("kernel32", SetLastError = true)]
        static extern bool FreeLibrary(IntPtr hModule);
        public bool m_bDebug;

        public void init(Dashboard mainForm)
        {
            m_ServerURL = "http://downloads.example/";
            m_dashboard = mainForm;
        }

        public void setServerURL(string url)
        {
            m_ServerURL = url;
        }

        public string getServerURL()
        {
            return m_ServerURL;
        }

        /// <summary>
        /// Read the resource file and place contents to a String
        /// </summary>
        /// <param name="strName">The name of the stream to be read</param>
        public string ReadResource(string strName)
        {
            // Determine path
            var assembly = Assembly.GetExecutingAssembly();

            string[] strResouces = assembly.GetManifestResourceNames();
            string output = null;

            foreach (string res in strResouces)
            {
                // Matches the first manifest resource whose name ends with the given string,
                // because resource names carry a namespace prefix. Returns null when nothing
                // matches.
                if (res.EndsWith(strName))
                {
                    using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(res)))
                        output = reader.ReadToEnd();
                    break;
                }
            }

            return output;
        }

        /// <summary>
        /// Extract the resource file to outputDirectory
        /// </summary>
        /// <param name="strName">The name of the stream to be extracted</param>
        /// <param name="strOutputDirectory">The output directory where the file would be copied over</param>
        public bool ExtractResource(string strName, string strOutputDirectory)
        {
            // Determine path
            var assembly = Assembly.GetExecutingAssembly();

            string[] strResouces = assembly.GetManifestResourceNames();

            foreach (string res in strResouces)
            {
                if (res.EndsWith(strName))
                {
                    string strFileName = strOutputDirectory + "\\" + strName;
                    FileInfo OriginalFileInfo = new FileInfo(strFileName);
                    // An existing copy is deleted before writing. If it is locked, for example a
                    // DLL still loaded, extraction stops and returns false.
                    if (OriginalFileInfo.Exists)
                    {
                        try
                        {
                            OriginalFileInfo.Delete();
                        }
                        catch (Exception e)
                        {
                            m_dashboard.getDebugPrintInstance().print("ExtractResource failed for: " + strName + ", Error:" + e.Message);
                            return false;
                        }
                    }
                    m_dashboard.getDebugPrintInstance().print("ExtractResource: " + strFileName);

                    FileStream streamToOutput = OriginalFileInfo.OpenWrite();
                    Stream input = assembly.GetManifestResourceStream(res);

                    const int size = 4096;
                    byte[] bytes = new byte[size];

                    int numBytes;

                    // Copies the resource in 4096-byte blocks until Read returns 0.
                    try
                    {
                        while ((numBytes = input.Read(bytes, 0, size)) > 0)
                        {
                            streamToOutput.Write(bytes, 0, numBytes);
                        }
                    }
                    finally
                    {
                        streamToOutput.Close();
                        input.Close();
                    }

                    return true;
                }
            }
            return false;
        }

        public void extractResources()
        {
            string strInstallDirectory;
            strInstallDirectory = m_dashboard.getRegHelperInstance().GetInstallDirectory();

            ExtractResource("engine.dll", strInstallDirectory);
            ExtractResource("SanMiddle.dll", strInstallDirectory);
            
            // The firmware file goes to the same install directory that proceedFromFile reads it
            // from.
            ExtractResource(m_dashboard.m_new_fluf, strInstallDirectory);
        }

        /// <summary>
        /// SanMiddle must be closed and unloaded before deletion, because Windows refuses to delete
        /// a DLL that is mapped in the process.
        /// </summary>
        public void CleanResources()
        {
            string strInstallDirectory;
            strInstallDirectory = m_dashboard.getRegHelperInstance().GetInstallDirectory();

            //Unload the .dll imported in the code to unlock the file in the temp folder.
            m_dashboard.getSanMiddleInstance().Close();

            //unload the DLL that we added from the process, otherwise the delete will fail
            ProcessModuleCollection modules = Process.GetCurrentProcess().Modules;
            foreach (ProcessModule module in modules)
            {
                if (module.ModuleName == "SanMiddle.dll")
                {
                    // Only one FreeLibrary call is made, so the file can stay locked if the
                    // module's load count is higher than one.
                    FreeLibrary(module.BaseAddress);
                    break;
                }
            }

            //now delete the extracted files
            File.Delete(Path.Combine(strInstallDirectory, "engine.dll"));
            File.Delete(Path.Combine(strInstallDirectory, "SanMiddle.dll"));
            File.Delete(Path.Combine(strInstallDirectory, m_dashboard.m_new_fluf));
        }

        /// <summary>
        /// Write the stream to a file
        /// </summary>
        /// <param name="strFilename">The name of the output file</param>
        /// <param name="strString">The input stream that needs to be written to a file</param>
        public void WriteStringToFile(string strFilename, string strString)
        {
            File.WriteAllText(strFilename, strString);
        }

        /// <summary>
        /// Launch an external PE
        /// </summary>
        /// <param name="strProcessName">The name of the process to launch</param>
        /// <param name="strArg">The arguments that will help sprecify how the file has to be launched - eg.'Silent' etc</param>
        /// <param name="isSilent"></param>
        /// <param name="isWaitForExit"></param>
        public bool LaunchExternalProcess(string strProcessName, string strArg, bool isSilent = false, bool isWaitForExit = false)
        {
            Process process = new Process();

            ProcessStartInfo startInfo = new ProcessStartInfo();

            startInfo.FileName = strProcessName;

            // Silent mode turns off shell execute, which CreateNoWindow requires. The file must
            // then be an executable path rather than a document.
            if (isSilent)
            {
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
            }
            else
            {
                startInfo.CreateNoWindow = false;
                startInfo.UseShellExecute = true;
            }

            startInfo.Arguments = strArg;

            process.StartInfo = startInfo;
            bool ret = process.Start();

            if (isWaitForExit)
            {
                process.WaitForExit();
            }

            process.Dispose();
            return ret;
        }

        /// <summary>
        /// This method is used to check is there is an internet connection
        /// </summary>
        /// <param name="strURL"> The Source URL where internet connection is checked</param>
        /// <param name="strErrorMessage"> </param>
        /// <returns>True/False</returns>
        public bool IsConnectionAvailable(string strURL, ref string strErrorMessage)
        {
            Uri my_Uri = new Uri(strURL);
            WebRequest request = WebRequest.Create(my_Uri);
            WebResponse response = null;

            request.Timeout = 10000;    // 10 seconds

            try
            {
                response = request.GetResponse();
            }
            catch (WebException we)
            {
                // Only HTTP protocol errors fill in the message, by appending the status code to
                // the generic error text; timeouts and DNS failures return false with the message
                // left unchanged.
                if (we.Status == WebExceptionStatus.ProtocolError)
                {
                    strErrorMessage = m_dashboard.getText("error_generic");
                    strErrorMessage += ((HttpWebResponse)we.Response).StatusCode;
                }
                return false;
            }
            if (response != null)
            {
                response.Close();
                request = null;
            }

            return true;

        }

        public void debugLog(System.Text.StringBuilder strText)
        {
            try
            {
                // Write failures are swallowed, so debug logging can never stop the caller.
                System.IO.File.AppendAllText(Application.StartupPath + "\\debugLog.txt", strText.ToString());
            }
            catch (System.Exception)
            {
            }

        }

    }
}
