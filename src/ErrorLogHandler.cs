/*
 * Collects error-level log messages into a per-scene ErrorData table sorted into categories, and
 * copies Unity log messages into a text file beside the data folder. The constructor opens the
 * file and subscribes HandleLog to Application.logMessageReceived. Stop writes the table to JSON
 * in the editor or debug builds, closes the file and unsubscribes, so no writing method should run
 * after it. LogFormat and LogException sort and record the same way, and also forward to the
 * logger handler that was active when the instance was created.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ErrorLogHandler
{
    /// <summary>
    /// A message that starts with one of these four prefixes is filed under the matching category,
    /// and no keyword check is made.
    /// </summary>
    public const string ErrorMarkupFx = "!#F!";
    public const string ErrorMarkupSound = "!#S!";
    public const string ErrorMarkupAnim = "!#A!";
    public const string ErrorMarkupBundle = "!#B!";
    private ILogHandler m_DefaultLogHandler = Debug.unityLogger.logHandler;
    private FileStream m_FileStream;
    private StreamWriter m_StreamWriter;

    public ErrorData data;

    /// <summary>
    /// Fetches the scene's ErrorDataLog or makes a new one, adds the message, and stores it back
    /// under the scene name; storing it back is what registers the entry for a new scene.
    /// </summary>
    public void AddError(string scene, string error, ErrorLog logType)
    {
        if (!data.TryGetValue(scene, out var sceneData))
        {
            sceneData = new ErrorDataLog();
        }
        sceneData.AddError(logType, error);
        data[scene] = sceneData;
    }
    

    public ErrorLogHandler()
    {
        // The "/../" segment puts the file in the folder above the data folder.
        string filePath = Application.dataPath + "/../debugLog.txt";

        // Create truncates, so the file holds this session's lines only.
        m_FileStream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
        m_StreamWriter = new StreamWriter(m_FileStream);

        data = new ErrorData();

        // From here on, every log message Unity raises reaches HandleLog until Stop removes the
        // subscription.
        Application.logMessageReceived += HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType logType)
    {
        // Only Assert, Error and Exception messages are recorded in the table, but every log type
        // is still written to the file below.
        if (logType == LogType.Assert || logType == LogType.Error || logType == LogType.Exception)
        {
            var scene = SceneManager.GetActiveScene().name;
            // Prefixes are checked before keywords, so "!#F! anim missing" goes to Fx, because the
            // anim test exists only in the keyword branch.
            if(logString.StartsWith(ErrorMarkupAnim))
                AddError(scene, logString, ErrorLog.Anim);
            else if (logString.StartsWith(ErrorMarkupFx))
                AddError(scene, logString, ErrorLog.Fx);
            else if (logString.StartsWith(ErrorMarkupBundle))
                AddError(scene, logString, ErrorLog.Bundle);
            else if(logString.StartsWith(ErrorMarkupSound))
                AddError(scene, logString, ErrorLog.Sound);
            else
            {
                // A keyword match gets the category prefix added, so "Sound bus missing" is stored
                // as "!#S!Sound bus missing" under Sound. The sound test runs first, so a message
                // that holds both keywords lands in Sound.
                string lowerMessage = logString.ToLower();
                if (lowerMessage.Contains("sound") || lowerMessage.Contains("bus"))
                    AddError(scene, ErrorMarkupSound + logString, ErrorLog.Sound);
                else if (lowerMessage.Contains("anim"))
                    AddError(scene, ErrorMarkupAnim + logString, ErrorLog.Anim);
                else
                    AddError(scene, logString, ErrorLog.Other);
            }
        }
        // Each file entry is the message, then the stack trace, then two line terminators that
        // separate it from the next entry.
        m_StreamWriter.WriteLine(logString);
        m_StreamWriter.Write(stackTrace);
        m_StreamWriter.WriteLine("");
        m_StreamWriter.WriteLine();
    }

    public void Stop()
    {

        // The JSON table is written only in the editor or a debug build; the log file is closed in
        // either case.
        if (Application.isEditor || Debug.isDebugBuild)
        {
            // With append set to false, any earlier ErrorList.json is overwritten.
            using (StreamWriter writer = new StreamWriter(Application.dataPath + "/../ErrorList.json", false))
            {
                string json = JsonUtility.ToJson(data);
                writer.Write(json);
            }
        }

        m_StreamWriter.Close();
        m_StreamWriter.Dispose();
        m_FileStream.Close();
        m_FileStream.Dispose();
        Application.logMessageReceived -= HandleLog;
    }

    /// <summary>
    /// Routes through the same sorting as HandleLog, but without adding prefixes to keyword
    /// matches.
    /// </summary>
    public void LogFormat(LogType logType, Object context, string format, params object[] args)
    {
        // The message is formatted here for sorting and for the file, and the default handler gets
        // the raw format and args and formats them itself.
        string log = string.Format(format, args);
        if (logType == LogType.Assert || logType == LogType.Error || logType == LogType.Exception)
        {
            var scene = SceneManager.GetActiveScene().name;
            if (log.StartsWith(ErrorMarkupAnim))
                AddError(scene, log, ErrorLog.Anim);
            else if (log.StartsWith(ErrorMarkupFx))
                AddError(scene, log, ErrorLog.Fx);
            else if (log.StartsWith(ErrorMarkupBundle))
                AddError(scene, log, ErrorLog.Bundle);
            else if (log.StartsWith(ErrorMarkupSound))
                AddError(scene, log, ErrorLog.Sound);
            else
            {
                string lowerMessage = log.ToLower();
                if (lowerMessage.Contains("sound") || lowerMessage.Contains("bus"))
                    AddError(scene, log, ErrorLog.Sound);
                else if (lowerMessage.Contains("anim"))
                    AddError(scene, log, ErrorLog.Anim);
                else
                    AddError(scene, log, ErrorLog.Other);
            }

            m_DefaultLogHandler.LogFormat(logType, context, format, args);
        }
        else
        {
            m_DefaultLogHandler.LogFormat(logType, context, format, args);
        }
        // Only the formatted text reaches the file here, with no stack trace and no blank
        // separator lines.
        m_StreamWriter.WriteLine(log);

    }

    public void LogException(System.Exception exception, Object context)
    {
        var scene = SceneManager.GetActiveScene().name;
        // Exceptions always go under Other, with no prefix or keyword sorting.
        AddError(scene, exception.Message, ErrorLog.Other);
        m_StreamWriter.WriteLine(exception.Message +"\\n"+ context);
        m_DefaultLogHandler.LogException(exception, context);
    }
}
