/*
 * Captures every Unity log message of the current session into an in-memory buffer and stores
 * sessions as numbered text files under the app's persistent data folder. Awake sets up the
 * buffer, the folder path and the log callback in that order, since CreateLogFolder needs the
 * path. Each pause call after the first writes the buffer, with an end marker, to a new file and
 * deletes the oldest file once five exist. CalculateBytes joins the saved files and the live
 * buffer into one ASCII byte array.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class LogCollector : MonoBehaviour
{
    public static LogCollector Instance;

    public byte[] CalculateBytes()
    {
        // Encoding.ASCII replaces any non-ASCII character with '?'.
        return Encoding.ASCII.GetBytes(BuildLog());
    }

    #region Delete the existing log in order to prevent from attaching to another user

    public void DeleteLogFolder()
    {
        // Deletes the folder with every file in it, then recreates it so later writes and reads
        // still find the folder.
        Directory.Delete(applicationDataPath + FOLDERNAME, true);
        CreateLogFolder();
    }

    #endregion

    #region Collect All the exisitng logs from the device and bind them in a single string

    private string BuildLog()
    {
        string[] logsPaths = Directory.GetFiles(applicationDataPath + FOLDERNAME, "*" + TEXTEXTENSION);
        // Sorting by name gives number order because WriteLogText zero-pads numbers below 10, e.g.
        // Log 09.txt sorts before Log 10.txt.
        Array.Sort(logsPaths);
        int count = logsPaths.Length;
        StringBuilder stringBuilder = new StringBuilder();
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                stringBuilder.Append(File.ReadAllText(logsPaths[i]));
            }

            // The marker goes into log itself, so it stays in the buffer for later writes; the
            // live session comes after the saved files.
            log = InsertSessionEnded(log);
            stringBuilder.Append(log);

            return stringBuilder.ToString();
        }

        log = InsertSessionEnded(log);
        return log.ToString();
    }

    private StringBuilder InsertSessionEnded(StringBuilder stringBuilder)
    {
        time = DateTime.Now.ToString(DATETIMEFORMAT);
        // Inserts before the last character of log, normally the line break ending the last entry;
        // e.g. a log ending "...trace\n" gets the marker just before that "\n".
        stringBuilder.Insert(log.Length - 1, SEPPARATOR + SESSIONENDEDON + time + SEPPARATOR);
        return stringBuilder;
    }

    #endregion

    #region Logcollector Additional Functionalities

    private string applicationDataPath = string.Empty;
    /// <summary>
    /// Makes OnApplicationPause skip writing on its first call.
    /// </summary>
    private bool doNotCreateLogFirstTime = true;

    #region Configuration Files

    private readonly string
        DATETIMEFORMAT = "dd-MM-yyyy h:mm", //The format in which the session time will be displayed
        FOLDERNAME = "/Logs/", //The name of the folder in which logs will be kept
        LOGNAME = "Log ", //The of the log files that would be created
        SEPPARATOR = "==========", //Seperator
        SESSIONENDEDON =
            "SESSION ENDED ON ", //required to display on the start of a new session and end of the current session
        TEXTEXTENSION = ".txt";

    #endregion

    private void Awake()
    {
        Instance = this;
        PrepareStringBuilderForLogging();
        ChoseApplicationDataPath();
        CreateLogFolder();
        StartLoggingCallbacks();
    }

    private void PrepareStringBuilderForLogging()
    {
        time = DateTime.Now.ToString(DATETIMEFORMAT);
        log = new StringBuilder();
        log.Append(SEPPARATOR + "SESSION STARTED ON " + time + SEPPARATOR + Environment.NewLine);
    }

    private void ChoseApplicationDataPath()
    {
        applicationDataPath = Application.persistentDataPath;
    }

    private void CreateLogFolder()
    {
        if (!Directory.Exists(applicationDataPath + FOLDERNAME))
        {
            Directory.CreateDirectory(applicationDataPath + FOLDERNAME);
        }
    }

    private void StartLoggingCallbacks()
    {
        Application.logMessageReceived += handleLog;
    }

    private void handleLog(string logString, string stackTrace, LogType logType)
    {
        if (logType != LogType.Exception)
        {
            // Non-exception entries read "Type: message" with the stack trace line following
            // directly; exceptions put the message on its own line first.
            log.AppendFormat("{0}: {1}", logType, logString);
        }
        else
        {
            log.AppendLine(logString);
        }

        log.AppendLine(stackTrace);
    }

    //Logs on every session
    void OnApplicationPause(bool pauseStatus)
    {
        // Writing also needs GeneralSettings.showSplash to be true, which NativeAdClass and RateUs
        // clear just before opening an external link.
        if (GeneralSettings.showSplash && !doNotCreateLogFirstTime) //Gross check for log writer
        {
            string[] logsPaths = Directory.GetFiles(applicationDataPath + FOLDERNAME, "*" + TEXTEXTENSION);
            Array.Sort(logsPaths);
            WriteLogText(GetLogNumber(logsPaths), logsPaths);
        }

        if (doNotCreateLogFirstTime)
        {
            doNotCreateLogFirstTime = false;
        }
    }

    #region Write Log Texts

    private int GetLogNumber(string[] logsPaths)
    {
        var count = logsPaths.Length;
        if (count > 0)
        {
            // Reads the number from the last sorted name: "Log 04.txt" splits on the space to
            // "04.txt", loses its extension and parses to 4; with no files the result is 0.
            return int.Parse(Path.GetFileName(logsPaths[count - 1]).Split(' ')[1].Replace(TEXTEXTENSION, string.Empty));
        }

        return 0;
    }

    private void WriteLogText(int logNumber, string[] logsPaths)
    {
        int count = logsPaths.Length;
        string logFileNamePrefix = "0";
        // Pads the new number (logNumber + 1) to two digits only when it is below 10: logNumber 3
        // writes "Log 04.txt", logNumber 9 writes "Log 10.txt".
        if (logNumber >= 9)
        {
            logFileNamePrefix = string.Empty;
        }

        log = InsertSessionEnded(log);

        if (count < 5)
        {
            File.WriteAllText(applicationDataPath + FOLDERNAME + LOGNAME + logFileNamePrefix + (logNumber + 1) + TEXTEXTENSION,
                log.ToString());
        }
        else
        {
            // With five or more files the first by sorted name is deleted before writing, so the
            // folder stays at five.
            File.Delete(logsPaths[0]);
            File.WriteAllText(applicationDataPath + FOLDERNAME + LOGNAME + logFileNamePrefix + (logNumber + 1) + TEXTEXTENSION,
                log.ToString());

        }
    }

    #endregion
    private StringBuilder log;
    private string time;

    #endregion
}
