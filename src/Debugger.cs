/*
 * Collects log messages by level and type, optionally storing each with a timestamp and caller
 * trace in one static list per level, and optionally echoing it to the Unity console. Every public
 * Log method only fixes a level and type and hands off to CreateLog, which applies the two
 * independent switches storeLogs and debugLogs. All state is static, so every caller shares the
 * same lists and settings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Debugger
{
    /// <summary>
    /// The numeric values double as indexes into the per-level list array built in CreateLog, so
    /// adding a member needs a matching list there.
    /// </summary>
    public enum DebugLevel
    {
        LOW = 0,
        MEDIUM = 1,
        HIGH = 2,
        EXTREME = 3,
    }

    public enum DebugType
    {
        INFO = 0,
        WARNING = 1,
        ERROR = 2
    }

    /// <summary>
    /// A message reaches the console only if its level is at or above this; left unassigned it is
    /// LOW, the zero value, so everything is echoed.
    /// </summary>
    public static DebugLevel consoleDebugLevel;

    public static bool storeLogs = true;
    public static bool debugLogs = true;

    private static List<DebuggerLog> lowLogs = new List<DebuggerLog>();
    private static List<DebuggerLog> mediumLogs = new List<DebuggerLog>();
    private static List<DebuggerLog> highLogs = new List<DebuggerLog>();
    private static List<DebuggerLog> extremeLogs = new List<DebuggerLog>();

    public static void ClearLogs()
    {
        lowLogs.Clear();
        mediumLogs.Clear();
        highLogs.Clear();
        extremeLogs.Clear();
    }

    public static void Log(object message, DebugLevel messageLevel = DebugLevel.LOW)
    {
        CreateLog(message, messageLevel, DebugType.INFO);
    }

    public static void LogLow(object message)
    {
        CreateLog(message, DebugLevel.LOW, DebugType.INFO);
    }

    public static void LogMedium(object message)
    {
        CreateLog(message, DebugLevel.MEDIUM, DebugType.INFO);
    }

    public static void LogHigh(object message)
    {
        CreateLog(message, DebugLevel.HIGH, DebugType.INFO);
    }

    public static void LogExtreme(object message)
    {
        CreateLog(message, DebugLevel.EXTREME, DebugType.INFO);
    }

    public static void LogWarning(object message, DebugLevel messageLevel = DebugLevel.LOW)
    {
        CreateLog(message, messageLevel, DebugType.WARNING);
    }

    public static void LogWarningLow(object message)
    {
        CreateLog(message, DebugLevel.LOW, DebugType.WARNING);
    }

    public static void LogWarningMedium(object message)
    {
        CreateLog(message, DebugLevel.MEDIUM, DebugType.WARNING);
    }

    public static void LogWarningHigh(object message)
    {
        CreateLog(message, DebugLevel.HIGH, DebugType.WARNING);
    }

    public static void LogWarningExtreme(object message)
    {
        CreateLog(message, DebugLevel.EXTREME, DebugType.WARNING);
    }

    public static void LogError(object message, DebugLevel messageLevel = DebugLevel.LOW)
    {
        CreateLog(message, messageLevel, DebugType.ERROR);
    }

    public static void LogErrorLow(object message)
    {
        CreateLog(message, DebugLevel.LOW, DebugType.ERROR);
    }

    public static void LogErrorMedium(object message)
    {
        CreateLog(message, DebugLevel.MEDIUM, DebugType.ERROR);
    }

    public static void LogErrorHigh(object message)
    {
        CreateLog(message, DebugLevel.HIGH, DebugType.ERROR);
    }

    public static void LogErrorExtreme(object message)
    {
        CreateLog(message, DebugLevel.EXTREME, DebugType.ERROR);
    }

    public static string GetStackTrace()
    {
        string trace = Environment.StackTrace;
        int start = trace.LastIndexOf("line");
        int sub = trace.LastIndexOf("\\"); //maybe "/" for some projects
        string message = string.Empty;
        string method = string.Empty;

        while (sub != -1 && start != -1)
        {
            // Counts the characters after the five-character "line "; the checks stop the walk
            // when nothing follows it.
            int numberLength = trace.Length - start - 5;
            if (start + 5 >= trace.Length)
                break;
            if (numberLength <= 0)
                break;
            if (start + numberLength > trace.Length)
                break;

            string lineNumber = trace.Substring(start + 5, trace.Length - start - 5);
            // Text between the backslash and the four characters ".cs:" before "line", i.e. the
            // file name without extension.
            method = trace.Substring(sub + 1, start - sub - 5);
            if (string.IsNullOrEmpty(method) || method == "Debugger")
                break;
            if (message != string.Empty)
                message += " -> ";
            message += method + "(" + lineNumber + ")";
            // Cuts back into the current frame, finds the previous frame's "line", then drops
            // everything from the last newline so the next pass reads the previous frame.
            trace = trace.Substring(0, sub - 1);
            start = trace.LastIndexOf("line");
            trace = trace.Substring(0, trace.LastIndexOf("\n"));
            sub = trace.LastIndexOf("\\");
        }

        return message;
    }

    private static void CreateLog(object message, DebugLevel messageLevel, DebugType messageType)
    {
        if (storeLogs)
        {
            DebuggerLog log = new DebuggerLog(message, Time.realtimeSinceStartup, GetStackTrace(), messageLevel, messageType);
            // Indexed by the level's integer value, e.g. EXTREME (3) goes to extremeLogs.
            List<DebuggerLog>[] logs = { lowLogs, mediumLogs, highLogs, extremeLogs };
            logs[(int)messageLevel].Add(log);
        }
        if (debugLogs && messageLevel >= consoleDebugLevel)
        {
            switch (messageType)
            {
                case DebugType.INFO:
                    Debug.Log(message);
                    break;
                case DebugType.WARNING:
                    Debug.LogWarning(message);
                    break;
                case DebugType.ERROR:
                    Debug.LogError(message);
                    break;
            }
        }
    }
}
