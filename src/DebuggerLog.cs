/*
 * Holds one recorded log message together with its timestamp, stack trace, debug level and message
 * type; the constructor copies the five values into public fields.
 */
using UnityEngine;

internal class DebuggerLog
{
	public object message;
	
	public float timeStamp;
	
	public string stackTrace;
	
	public Debugger.DebugLevel level;
	
	public Debugger.DebugType type;
	
	public DebuggerLog(object message, float timeStamp, string stackTrace, Debugger.DebugLevel level, Debugger.DebugType type)
	{
		this.message = message;
		this.timeStamp = timeStamp;
		this.stackTrace = stackTrace;
		this.level = level;
		this.type = type;
	}
}
