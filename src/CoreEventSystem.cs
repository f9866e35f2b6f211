/*
 * Keeps one static list of listeners, each pairing an event type string with a parameterless
 * callback or a callback that takes the event. DispatchEvent walks a snapshot of that list, and
 * each listener compares the type and invokes its callbacks. Removals requested during a dispatch,
 * including from nested dispatches started by a callback, are queued and applied when the
 * outermost dispatch ends. CoreEvent carries the type and an optional Unity object, and its two
 * subclasses add only type-name constants.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

internal class CoreEventListener
{
	public string eventType = string.Empty;

	public Action<CoreEvent> callFunctionWithEvent;

	public Action callFunction;

	public CoreEventListener(string eventType, Action callFunction, Action<CoreEvent> callFunctionWithEvent)
	{
		this.eventType = eventType;

		this.callFunctionWithEvent = callFunctionWithEvent;

		this.callFunction = callFunction;
	}

	public void Dispatch(CoreEvent coreEvent)
	{
		// Matching uses exact string equality; if both callbacks are set, the parameterless one
		// runs first.
		if(coreEvent.eventType == eventType)
		{
			Debugger.LogHigh(" -> listener found for " + eventType);

			if(callFunction != null)
			{
				callFunction();
			}

			if(callFunctionWithEvent != null)
			{
				callFunctionWithEvent(coreEvent);
			}
		}
	}
}

/// <summary>
///A simple core event system that handles events and listeners
/// </summary>
public class CoreEventSystem 
{
	/// <summary>
	/// Dispatch follows insertion order; the same type and callback may be added more than once and
	/// then run once per entry.
	/// </summary>
	private static List<CoreEventListener> eventListeners = new List<CoreEventListener>();
	
	/// <summary>
	/// private list to keep track of listeners being removed during the event dispatching process
	/// </summary>
	private static List<CoreEventListener> eventListenersToRemove = new List<CoreEventListener>();
	
	/// <summary>
	/// Clears all listeners since a lot(?!) of them are leftovers from activated instances 
	/// (which shall not be destroyed)
	/// </summary>
	private static bool firstClear = false;

	/// <summary>
	/// True while any dispatch runs, which tells RemoveEventListener to queue rather than edit the
	/// list.
	/// </summary>
	private static bool dispatchingActive = false;
	
	public static void ClearListeners()
	{	
		//ignore first call of ClearListener() since a lot are leftovers from the beginning of the application
		if(!firstClear && eventListeners.Count > 0)
		{
			Debugger.LogMedium("Ignoring first ClearListeners() call, because " + eventListeners.Count + " event-listeners were already created");
		}
		else
		{
			Debugger.LogMedium("Deleting " + eventListeners.Count + " event-listeners");
			
			eventListeners.Clear();
		}
		
		firstClear = true;
	}
	
	public static void DispatchEvent(string eventType)
	{
		DispatchEvent(new CoreEvent(eventType));
	}
	
	/// <summary>
	/// Dispatch the specified CoreEvent.
	/// </summary>
	/// <param name='coreEvent'> CoreEvent for eventType and parameters with which the call will be made</param>
	public static void DispatchEvent(CoreEvent coreEvent)
	{
		Debugger.LogMedium("Dispatching " + coreEvent + ": " + coreEvent.eventType + " (current listener count: " + eventListeners.Count + ")");
		
		Debugger.Log("Dispatching " + coreEvent + ": " + coreEvent.eventType + " (current listener count: " + eventListeners.Count + ")", Debugger.DebugLevel.LOW);
		
		// Only the dispatch that starts while no other is running counts as outer, and only it
		// clears and later applies the pending removals.
		bool outerDispatch = !dispatchingActive;
		
		dispatchingActive = true;
		
		if(outerDispatch)eventListenersToRemove.Clear();
		
		//*** dispatch all found events
		foreach (CoreEventListener coreEventListener in eventListeners.ToArray()) 
		{
			// Walking a copy lets callbacks add listeners without breaking the enumeration; a
			// listener added now first hears the next event, and one removed now still gets this
			// one.
			coreEventListener.Dispatch(coreEvent);
		}
		
		// Sets the flag back to false after the outer dispatch and keeps it true inside a nested
		// one.
		dispatchingActive = !outerDispatch;
		
		if(outerDispatch && eventListenersToRemove.Count > 0)
		{
			foreach (CoreEventListener coreEventListener in eventListenersToRemove) 
			{
				// dispatchingActive is false by now, so each queued key removes directly, and with
				// removeAll false only the first matching entry goes.
				RemoveEventListener(coreEventListener.eventType, coreEventListener.callFunction, coreEventListener.callFunctionWithEvent, false);
			}
			
			Debugger.LogHigh(eventListenersToRemove.Count + " event-listeners removed while dispatching");
			
			eventListenersToRemove.Clear();
		}
	}

	public static void AddEventListener(string eventType, Action callFunction)
	{	
		AddEventListener(eventType, callFunction, null);
	}
	
	public static void AddEventListener(string eventType, Action<CoreEvent> callFunction)
	{
		AddEventListener(eventType, null, callFunction);
	}
	
	private static void AddEventListener(string eventType, Action callFunction, Action<CoreEvent> callFunctionWithEvent)
	{
		Debugger.LogHigh("event-listener added for event type: " + eventType);

		// No duplicate check is made; HasEventListener can be used to avoid adding a second entry.
		eventListeners.Add(new CoreEventListener(eventType, callFunction, callFunctionWithEvent));
	}
	
	public static bool HasEventListener(string eventType, Action callFunction)
	{
		return HasEventListener(eventType, callFunction, null);
	}
	
	public static bool HasEventListener(string eventType, Action<CoreEvent> callFunction)
	{
		return HasEventListener(eventType, null, callFunction);
	}
	
	private static bool HasEventListener(string eventType, Action callFunction, Action<CoreEvent> callFunctionWithEvent)
	{
		foreach (CoreEventListener coreEventListener in eventListeners) 
		{
			// Delegate equality compares target and method, so a fresh delegate to the same method
			// on the same object still matches.
			if(coreEventListener.eventType == eventType && coreEventListener.callFunction == callFunction && coreEventListener.callFunctionWithEvent == callFunctionWithEvent)
			{
				return true;
			}
		}
		
		return false;
	}

	public static void RemoveEventListener(string eventType, Action callFunction, bool removeAll = true)
	{
		RemoveEventListener(eventType, callFunction, null, removeAll);
	}
	
	public static void RemoveEventListener(string eventType, Action<CoreEvent> callFunction, bool removeAll = true)
	{
		RemoveEventListener(eventType, null, callFunction, removeAll);
	}
	
	private static void RemoveEventListener(string eventType, Action callFunction, Action<CoreEvent> callFunctionWithEvent, bool removeAll)
	{
		//*** store event listeners to remove later
		if(dispatchingActive)
		{
			// Only a match key is queued; the removeAll choice is not kept.
			eventListenersToRemove.Add(new CoreEventListener(eventType, callFunction, callFunctionWithEvent));
			
			Debugger.LogHigh("Stored CoreEventListener-data to remove, because Dispatching is not yet finished. Event type: " + eventType);
			
			return;
		}
		
		bool noneRemoved = true;
				
		// Matches are collected first because removing from a List while enumerating it with
		// foreach throws.
		List<CoreEventListener> eventListenersToDestroy = new List<CoreEventListener>();
		
		foreach (CoreEventListener coreEventListener in eventListeners) 
		{
			if(coreEventListener.eventType == eventType && coreEventListener.callFunction == callFunction && coreEventListener.callFunctionWithEvent == callFunctionWithEvent)
			{
				eventListenersToDestroy.Add(coreEventListener);
				
				Debugger.LogHigh("CoreEventListener removed for event type: " + eventType);
				
				noneRemoved = false;
				
				// With removeAll false the scan stops at the earliest match in insertion order.
				if(!removeAll)break;
			}
		}
		
		foreach (CoreEventListener coreEventListener in eventListenersToDestroy) 
		{
			eventListeners.Remove(coreEventListener);
		}
		
		if(noneRemoved)Debugger.LogMedium("No event-listener found to remove for event type: " + eventType);
	}
}

/// <summary>
/// Core event, used to transmit event type and affected data object
/// </summary>
public class CoreEvent
{
	public string eventType = string.Empty;

	/// <summary>
	/// Passed through to callbacks that take the event, and null when the event carries only its
	/// type.
	/// </summary>
	public UnityEngine.Object dataObject = null;

	public CoreEvent(string eventType, UnityEngine.Object dataObject = null)
	{
		this.eventType = eventType;

		this.dataObject = dataObject;
	}
}

/// <summary>
/// Core scene event, used to change scenes or reload
/// </summary>
public class CoreSceneEvent : CoreEvent
{
    /// <summary>
    /// Listeners must register with these exact strings, since dispatch matches by string equality.
    /// </summary>
    public const string RESTART_SCENE = "CoreSceneEvent_restartScene";
    public const string LOAD_SCENE = "CoreSceneEvent_loadScene";
    public const string STATE_CHANGE = "CoreSceneEvent_sceneStateChange";

    public CoreSceneEvent(string eventType) : base(eventType, null) { }
}

/// <summary>
/// Core screen event, used to dispatch resolution and orientation changes
/// </summary>
public class CoreScreenEvent : CoreEvent
{
    public const string RESOLUTION_CHANGE = "CoreScreenEvent_resolutionChange";
	public const string ORIENTATION_CHANGE = "CoreScreenEvent_orientationChange";
	
	public CoreScreenEvent(string eventType) : base(eventType, null) { }
}
