/*
 * Starts the tool: if the wrapper library can be loaded from the host tool's folder, Main starts a
 * fixed sequence of companion files from its own folder and checks that the required Windows
 * service is running. It then makes sure the current culture's EULA was accepted since that file
 * last changed, and hands the arguments to the business logic, whose status becomes the exit code.
 * Each start step turns any failure into a logged CryptographicException. A single catch block
 * turns a logging failure into a new LoggingException and maps every other exception to an exit
 * code, sometimes with a message box. The static lctModelClient and businessLogic fields are
 * created in Main before ProcessInput can use them.
 */
using System;
using System.Text;
using System.Windows;
using Torlalor.LicenseConfigurationTool.Common;
using Torlalor.LicenseConfigurationTool.CommandLine;
using Torlalor.LicenseConfigurationTool.ModelHost;
using Torlalor.LicenseConfigurationTool.UserInterface;
using System.Reflection;
using System.Security.Cryptography;
using ActivityLogger;
using Torlalor.LicenseConfigurationTool.UserInterface.Resources;
using System.Resources;
using System.Security.Principal;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.ServiceProcess;
using System.Windows.Threading;
using System.Text.RegularExpressions;

namespace Torlalor.LicenseConfigurationTool
{
    /// <summary>
    /// Application start class
    /// </summary>
    public partial class Program
    {
        /// <summary>
        /// Constants representing file and folder names
        /// </summary>
        #region constants

        /// <summary>
        /// File name of the licensing wrapper library
        /// </summary>
        public const string LCT_PCL_WRAPPER_FILENAME = "WrWsPl.dll";

        #endregion constants

        #region private variables

        /// <summary>
        /// Names of the tool process and its RPC end points
        /// </summary>
        private static string tagToolProcess;
        private static string objRpcUI;
        private static string unHostProcessName;

        // LCTModelClient will enable us to connect to the host
        // and make calls to the host.
        private static LCTModelClient lctModelClient;

        // LCT unattended (command line) notification object
        private static UINotifications objCLNotifications;

        // LCT unattended (command line) operations object
        private static CommandLineOperations objCLOperations;

        // Stores the rule based UI operations
        private static RuleBasedOpations objRuleBasedUI;

        // WPF Application object.
        private static System.Windows.Application objWPFApplication;

        // Security check passed flag
        private static bool securityCheckPassed = false;

        // time to wait until the application must respond
        private static uint timeToWait = 600000;

        /// <summary>
        /// Mutex to check whether another instance of the tool is running or not
        /// </summary>
        private static Mutex mutex;
        /// <summary>
        /// Set only in Main, right after lctModelClient is created, and read by ProcessInput, so
        /// ProcessInput must not run before that assignment.
        /// </summary>
        private static UserInterfaceBusinessLogic businessLogic;

        /// <summary>
        /// Reference to LctActivityLogger.
        /// </summary>
        private static LctActivityLogger objLog;
        

        /// <summary>
        /// Reference to enum tools Supported.
        /// </summary>
        private static ToolsSupported tools;

        // General purpose status flag
        private static bool statusFlag;

        // Semaphore guarding the tool resources
        private static Semaphore semaphore;

        // Handle of the loaded wrapper library
        private static IntPtr libraryHandle;
        #endregion private variables

        #region method

        
        #region Platform invoke
        /// <summary>
        /// Function required to bring a window to the foreground.
        /// </summary>
        /// <param name="handleToWindow">Handle to the existing tool instance.</param>
        /// <returns>bool.</returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr handleToWindow);

        /// <summary>
        /// Function required to find window with given title and class name.
        /// </summary>
        /// <param name="wndClass">Class name.</param>
        /// <param name="title">Window title.</param>
        /// <returns>Intptr.</returns>
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string wndClass, string title);

        /// <summary>
        /// Function required to bring the existing tool instance to the front
        /// </summary>
        /// <param name="hwnd">Handle to the window required to focus.</param>
        /// <param name="nCmdShow">Action that has to be taken.</param>
        /// <returns>bool.</returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);
        #endregion

        /// <summary>
        /// Entry point for command line and UI.
        /// </summary>
        /// <param name="args">Tool command line arguments, if any.</param>
        /// <returns>Exit code of the tool.</returns>
        [STAThread]
        public static int Main(string[] args)
        {
            string currentPath;
            string moduleFileNamePath;
            string toolProcessFile;
            string fileName;
            string eulaPath;
            string processOutputText;
            FileInfo eulaFile;
            Process process;
            // Holds the result of CheckServiceStatus; when the service is not running, its integer
            // value becomes the exit code.
            CommandLineStatusEnum objCommandLineStatusEnum;

            // Value to be returned by main()
            int processOutput = 0;

            //Initialize module file name path
            moduleFileNamePath = string.Empty;

            //Get the location of the host tool
            moduleFileNamePath = Path.GetDirectoryName(ToolProcessInformation.GetToolExecutablePath(Constants.TAG_LCT_HOST, null, null));

            //Load the wrapper library if present
            if (File.Exists(Path.Combine(moduleFileNamePath, Constants.WRAPPER_DLL)))
            {
                // libraryHandle keeps its default IntPtr.Zero when the file is missing, and the
                // check below uses that zero value to skip the whole start sequence.
                libraryHandle = DllImports.LoadLibrary(Path.Combine(moduleFileNamePath, Constants.WRAPPER_DLL));
            }

            // Check library present or not.
            if (IntPtr.Zero != libraryHandle)
            {
                // Every failure from here on reaches the catch at the end of this block, which
                // picks the exit code; only a LoggingException leaves Main as an exception.
                try
                {
                    //Create log instance
                    objLog = new LctActivityLogger();

                    //Get the current location
                    currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                    // First start step, using the same wrapper file name but looked up in this
                    // assembly's folder; any exception is logged and rethrown as
                    // CryptographicException, so the outer catch shows the missing-resource
                    // message and returns -1.
                    try
                    {
                        DllImports.Start(Path.Combine(currentPath, Constants.WRAPPER_DLL));
                    }
                    catch (Exception)
                    {
                        objLog.WriteActivityInfo(null, Resources.Token);
                        throw new CryptographicException(Resources.Token);
                    }

                    // Second step: the stat monitor is started only when the file exists; a
                    // missing file and a failed start both end in the same logged
                    // CryptographicException.
                    try
                    {
                        //Check stat monitor path is valid
                        if (IsValidFile(Path.Combine(currentPath, Constants.STAT_MONITOR_EXE)))
                        {
                            DllImports.Start(Path.Combine(currentPath, Constants.STAT_MONITOR_EXE));
                        }
                        else
                        {
                            // This throw is caught below, and the failure is logged there.
                            throw new CryptographicException(Resources.ProcessInput);
                        }
                    }
                    catch (Exception)
                    {
                        objLog.WriteActivityInfo(null, Resources.ProcessInput);
                        throw new CryptographicException(Resources.ProcessInput);
                    }

                    // RPC endpoint belonging to the current tool process
                    toolProcessFile = Process.GetCurrentProcess().ProcessName + Constants.OBJ_RPC_ENDPOINT;

                    // Third step, with the same pattern as above; the endpoint file name is added
                    // to both the log entry and the exception text.
                    try
                    {
                        if (IsValidFile(Path.Combine(currentPath, toolProcessFile)))
                        {
                            DllImports.Start(Path.Combine(currentPath, toolProcessFile));
                        }
                        else
                        {
                            throw new CryptographicException(Resources.RPCCallFail + toolProcessFile);
                        }
                    }
                    catch (Exception)
                    {
                        objLog.WriteActivityInfo(null, Resources.RPCCallFail + toolProcessFile);
                        throw new CryptographicException(Resources.RPCCallFail + toolProcessFile);
                    }

                    //Write product information
                    objLog.WriteProductInfo(Assembly.GetExecutingAssembly().GetName().Version.ToString(), Environment.MachineName);

                    //Write activity
                    objLog.WriteActivityInfo(Resources.Error, Resources.ToolMain);
                    // Both start-up entries are logged with Resources.Error as their first
                    // argument, like most activity entries in Main.
                    objLog.WriteActivityInfo(Resources.Error, Resources.ReadInput);

                    try
                    {
                        // The model client and the business logic are created before the host
                        // executable is started; a failure in either constructor is reported as
                        // the same start-up failure as a missing host file.
                        lctModelClient = new LCTModelClient();
                        businessLogic = new UserInterfaceBusinessLogic(lctModelClient);
                        if (IsValidFile(Path.Combine(currentPath, Constants.HOST_EXE)))
                        {
                            DllImports.Start(Path.Combine(currentPath, Constants.HOST_EXE));
                        }
                        else
                        {
                            throw new CryptographicException(Resources.FailedtoStartUI);
                        }
                    }
                    catch (Exception)
                    {
                        objLog.WriteActivityInfo(null, Resources.FailedtoStartUI);
                        throw new CryptographicException(Resources.FailedtoStartUI);
                    }

                    // The service check comes after the first four start steps, so a tool whose
                    // service is stopped still runs them before exiting with the service status
                    // code.
                    objCommandLineStatusEnum = CheckServiceStatus();
                    // The culture-specific EULA file name is looked up here but used only when the
                    // service is running.
                    fileName = EulaWindow.FindFileNameForCurrentCulture();

                    if (objCommandLineStatusEnum != CommandLineStatusEnum.LCM_CMD_LINE_SUCCESS)
                    {
                        // The exit code in this case is the integer value of the returned enum
                        // member, not -1.
                        LctMessageBox.Show(LicenseConfigurationToolResources.ServiceNotRunningExceptionMessage, LicenseConfigurationToolResources.LicenseConfigurationTool, MessageBoxButton.OK, MessageBoxImage.Hand);

                        // Set the process output
                        processOutput = (int)objCommandLineStatusEnum;
                    }
                    else
                    {
                        // The last three start steps run only when the service is running; each
                        // one reports its own resource text but ends with the same
                        // CryptographicException handling.
                        try
                        {
                            DllImports.Start(Path.Combine(currentPath, Constants.STARTSTAT_EXE));
                        }
                        catch (Exception)
                        {
                            objLog.WriteActivityInfo(null, Resources.StartStatFailed);
                            throw new CryptographicException(Resources.StartStatFailed);
                        }

                        try
                        {
                            DllImports.Start(Path.Combine(currentPath, Constants.NO_TAG_LCT_HOST));
                        }
                        catch (Exception)
                        {
                            objLog.WriteActivityInfo(null, Resources.HostStartFailed);
                            throw new CryptographicException(Resources.HostStartFailed);
                        }

                        try
                        {
                            DllImports.Start(Path.Combine(currentPath, Constants.TAG_LCT_SERVICE));
                        }
                        catch (Exception)
                        {
                            objLog.WriteActivityInfo(null, Resources.ServiceStartFailed);
                            throw new CryptographicException(Resources.ServiceStartFailed);
                        }

                        // Plain concatenation is used here, so EulaFolder forms a subfolder only
                        // if it begins with a path separator; the file name is then joined with
                        // Path.Combine.
                        eulaPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + EulaWindow.EulaFolder;
                        eulaFile = new FileInfo(Path.Combine(eulaPath, fileName));

                        if (!eulaFile.Exists)
                        {
                            // With no EULA file for the current culture, the arguments are never
                            // processed and the exit code is -25.
                            processOutput = -25;
                        }
                        else
                        {
                            //Copy the latest setting value
                            try
                            {
                                // ApplicationSettingsBase.Upgrade copies the user settings saved
                                // by an earlier version, so the EulaLastAgreedDate from those
                                // settings takes part in the comparison below; clearing the flag
                                // and saving keeps the copy from running on every start.
                                if (Properties.Settings.Default.UpgradeRequired)
                                {
                                    Properties.Settings.Default.Upgrade();
                                    Properties.Settings.Default.UpgradeRequired = false;
                                    Properties.Settings.Default.Save();
                                }
                            }
                            catch
                            {
                                // A failed settings upgrade does not stop the tool
                            }

                            // The EULA must be accepted again when the file was created or written
                            // after the last accepted date, in UTC. Example: if the date is day 10
                            // and the file was rewritten on day 12, the prompt appears, while a
                            // file last written on day 9 goes straight to ProcessInput.
                            if ((eulaFile.CreationTimeUtc > Properties.Settings.Default.EulaLastAgreedDate) || (eulaFile.LastWriteTimeUtc > Properties.Settings.Default.EulaLastAgreedDate))
                            {
                                // Under the system account the dialog is skipped and the input is
                                // processed directly; EulaLastAgreedDate is not updated here, so
                                // this branch is taken again on each run until an interactive user
                                // accepts.
                                if (System.Environment.UserName.Equals(Constants.SYSTEM_USER_NAME, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    objLog.WriteActivityInfo(Resources.Error, Resources.EulaCommandLineLog);
                                    processOutput = ProcessInput(args);
                                }
                                else if ((args.Length != 0) && ("msn" == args[0]))
                                {
                                    processOutput = -35;
                                }
                                else
                                {
                                    objLog.WriteActivityInfo(Resources.Error, Resources.EulaGuiModeLog);
                                    // A helper process is run hidden before the dialog; its output
                                    // is only logged, and neither its failure nor a timeout stops
                                    // the EULA prompt.
                                    process = new Process();
                                    // Shared by both reader callbacks, which can run on different
                                    // threads, so every access below takes a lock on this buffer.
                                    StringBuilder outputBuffer = new StringBuilder();

                                    try
                                    {
                                        try
                                        {
                                            process.StartInfo.FileName = Constants.CHECK_PROCESS_FILENAME;
                                            process.StartInfo.Arguments = Constants.CHECK_PROCESS_ARGUMENTS;
                                            process.StartInfo.RedirectStandardError = true;
                                            process.StartInfo.RedirectStandardOutput = true;
                                            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                            process.StartInfo.CreateNoWindow = true;
                                            // UseShellExecute must be false for the standard
                                            // output and error redirection set above to be
                                            // allowed.
                                            process.StartInfo.UseShellExecute = false;
                                            process.EnableRaisingEvents = false;
                                            process.OutputDataReceived += (sender, eventArgs) =>
                                            {
                                                if (null != eventArgs.Data)
                                                {
                                                    lock (outputBuffer)
                                                    {
                                                        outputBuffer.AppendLine(eventArgs.Data);
                                                    }
                                                }
                                            };
                                            process.ErrorDataReceived += (sender, eventArgs) =>
                                            {
                                                if (null != eventArgs.Data)
                                                {
                                                    // Output and error lines are merged in arrival order
                                                    // into one buffer, one reader thread at a time.
                                                    lock (outputBuffer)
                                                    {
                                                        outputBuffer.AppendLine(eventArgs.Data);
                                                    }
                                                }
                                            };
                                            process.Start();
                                            // The asynchronous reads must start after Start, and
                                            // they feed the callbacks above until the streams
                                            // close.
                                            process.BeginOutputReadLine();
                                            process.BeginErrorReadLine();

                                            // timeToWait is 600000 milliseconds, that is 600
                                            // seconds or ten minutes; the cast to int is needed by
                                            // WaitForExit and is in range for this value.
                                            if (process.WaitForExit((int)timeToWait))
                                            {
                                                // The timed wait does not wait for the
                                                // asynchronous readers; this wait lets them end.
                                                process.WaitForExit();

                                                // Text that matches OUTPUT_FILTER_PATTERN is removed
                                                // from the merged output before it is logged.
                                                processOutputText = Regex.Replace(outputBuffer.ToString(), Constants.OUTPUT_FILTER_PATTERN, "");
                                                objLog.WriteActivityInfo(Resources.Error, Resources.ProcessOutputLog + processOutputText);
                                            }
                                            else
                                            {
                                                // On timeout the process is killed and only the
                                                // timeout is logged; the output collected so far is
                                                // discarded in the finally block.
                                                process.Kill();
                                                objLog.WriteActivityInfo(Resources.Error, Resources.ProcessTimeoutLog);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any failure to start or read the helper is only
                                            // logged, so execution goes on to the EULA dialog.
                                            objLog.WriteActivityInfo(Resources.Error, Resources.ProcessErrorLog + ex.Message);
                                        }
                                    }
                                    finally
                                    {
                                        // Close runs on every path, including a failed start. The
                                        // buffer is cleared under the same lock the callbacks use,
                                        // in case a callback is still running.
                                        process.Close();
                                        lock (outputBuffer)
                                        {
                                            outputBuffer.Clear();
                                        }
                                        objLog.WriteActivityInfo(Resources.Error, Resources.ProcessClosedLog);
                                    }

                                    // The constructor argument passed here is true.
                                    EulaWindow eulaWindow = new EulaWindow(true);
                                    // ShowDialog returns a nullable bool, so both false and null
                                    // count as a refusal below.
                                    bool? result = eulaWindow.ShowDialog();
                                    if (result.HasValue && result.Value == true)
                                    {
                                        // Storing the current UTC time means that only a later
                                        // change to the EULA file brings the prompt back; the
                                        // value is saved before the input is processed, so a
                                        // failure in ProcessInput keeps the acceptance.
                                        Properties.Settings.Default.EulaLastAgreedDate = System.DateTime.UtcNow;
                                        Properties.Settings.Default.Save();
                                        processOutput = ProcessInput(args);
                                    }
                                    else
                                    {
                                        // Refusing the EULA gives the same -35 as the "msn" case
                                        // above, and the arguments are not processed.
                                        processOutput = -35;
                                    }
                                }
                            }
                            else
                            {
                                // When the EULA has not changed since the last acceptance, the
                                // arguments are processed with no prompt.
                                processOutput = ProcessInput(args);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // The checks run in order and the first match wins, so a subclass is handled
                    // by the first base type listed for it, and anything not listed falls to the
                    // last two branches.
                    if (exception is System.ArgumentNullException)
                    {
                        processOutput = -4;
                    }
                    else if (exception is ActivityLogger.LoggingException)
                    {
                        // A logging failure is wrapped and rethrown instead of returning a code;
                        // the finally block still runs, but the exit-code logging after it does
                        // not.
                        throw new ActivityLogger.LoggingException(exception);
                    }
                    else if (exception is System.Resources.MissingManifestResourceException)
                    {
                        LctMessageBox.Show(LicenseConfigurationToolResources.MissingManifestResourceExceptionMessage, LicenseConfigurationToolResources.LicenseConfigurationTool, MessageBoxButton.OK, MessageBoxImage.Hand);
                        processOutput = -1;
                    }
                    else if (exception is System.InvalidOperationException)
                    {
                        processOutput = -1;
                    }
                    else if (exception is HostNotRunningException)
                    {
                        // Display host (pipe) communication exception message
                        LctMessageBox.Show(LicenseConfigurationToolResources.HostNotRunningExceptionMessage, LicenseConfigurationToolResources.LicenseConfigurationTool, MessageBoxButton.OK, MessageBoxImage.Hand);
                        processOutput = -1;
                    }
                    else if (exception is HostCommunicationException)
                    {
                        // Display communication exception message
                        LctMessageBox.Show(LicenseConfigurationToolResources.HostCommunicationExceptionMessage, LicenseConfigurationToolResources.LicenseConfigurationTool, MessageBoxButton.OK, MessageBoxImage.Hand);
                        processOutput = -1;
                    }
                    else if (exception is CryptographicException)
                    {
                        // Every start-step failure arrives here as a CryptographicException and
                        // shows the missing-resource message, whatever the logged cause was.
                        LctMessageBox.Show(LicenseConfigurationToolResources.MissingManifestResourceExceptionMessage, LicenseConfigurationToolResources.LicenseConfigurationTool, MessageBoxButton.OK, MessageBoxImage.Hand);
                        processOutput = -1;
                    }
                    else if (null != objLog)
                    {
                        // Only unlisted exception types reach this branch; their full text is
                        // logged when the logger exists, and either way the exit code is -1.
                        objLog.WriteActivityInfo(Resources.Error, Resources.ExceptionLog + exception.ToString());
                        processOutput = -1;
                    }
                    else
                    {
                        processOutput = -1;
                    }
                }
                finally
                {
                    // Release the resources.
                    if (semaphore != null)
                    {
                        semaphore.Release();
                        semaphore.Close();
                    }

                    // The client is disposed on every path that reaches the try body, whether it
                    // ends in success or in a handled exception.
                    if (null != lctModelClient)
                    {
                        lctModelClient.Dispose();
                    }
                }
            }

            // objLog is assigned only inside the library block, so when the wrapper library was
            // not loaded nothing is logged here and Main returns 0.
            if (null != objLog)
            {
                try
                {
                    objLog.WriteActivityInfo(Resources.Error, Resources.ExitCodeLog + processOutput);
                }
                catch
                {
                    // Logging the exit code must not change the result
                }
            }

            return processOutput;
        }

        /// <summary>
        /// Checks whether a file exists.
        /// </summary>
        /// <param name="filePath">Full path of the file.</param>
        /// <returns>True when the file exists.</returns>
        private static bool IsValidFile(string filePath)
        {
            // Only checks that the file exists; its contents are not examined, and a null or empty
            // path gives false.
            return File.Exists(filePath);
        }

        /// <summary>
        /// Checks whether the Windows service the tool needs is running.
        /// </summary>
        /// <returns>LCM_CMD_LINE_SUCCESS when it runs, else the not-running status.</returns>
        private static CommandLineStatusEnum CheckServiceStatus()
        {
            try
            {
                // The ServiceController is disposed when the using block ends, including on the
                // early return.
                using (ServiceController serviceController = new ServiceController(Constants.SERVICE_NAME))
                {
                    // Reading Status throws InvalidOperationException when no service with this
                    // name exists; that case is caught below and reported as not running.
                    if (ServiceControllerStatus.Running == serviceController.Status)
                    {
                        return CommandLineStatusEnum.LCM_CMD_LINE_SUCCESS;
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // The service is not installed
            }

            // Any state other than Running, such as StartPending or Paused, also gives the
            // not-running status, so a service that is still starting fails the check.
            return CommandLineStatusEnum.LCM_CMD_LINE_SERVICE_NOT_RUNNING;
        }

        /// <summary>
        /// Hands the tool's input to the business logic.
        /// </summary>
        /// <param name="args">Tool command line arguments.</param>
        /// <returns>Status that comes back from the host.</returns>
        private static int ProcessInput(string[] args)
        {
            // Relies on businessLogic having been created in Main; the status from the business
            // logic is used directly as the tool's exit code.
            return businessLogic.ProcessInput(args);
        }

        #endregion method
    }
}
