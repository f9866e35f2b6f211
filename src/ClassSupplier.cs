/*
 * Resolves types by name through reflection and reads or writes their public static fields and
 * properties, invokes their methods, or wraps a parameterless method as an Action. Each overload
 * that takes a string resolves the type with GetClass and hands off to the Type overload. A
 * missing type makes that overload return the default value or null without a further log, and a
 * missing member is logged at low level. The last looked-up type, field, property and method are
 * kept in static fields that every call overwrites.
 */
using System;
using System.Reflection;

/// <summary>
///  Supplier to handle additional class functions
/// </summary>
public static class ClassSupplier 
{
	private static Type classType = null;

	private static MethodInfo method = null; 

	private static FieldInfo fieldInfo = null;

	private static PropertyInfo propertyInfo = null;

	/// <summary>
	/// Gets the class of the given class name.
	/// </summary>
	/// <returns>
	/// The class.
	/// </returns>
	/// <param name='className'>
	/// Class name.
	/// </param>
	public static Type GetClass(string className)
	{
		// Unless the name is assembly-qualified, Type.GetType looks only in the calling assembly
		// and mscorlib, and it returns null when nothing matches.
		classType = Type.GetType(className);

        if (classType == null)
        {
            Debugger.LogError("Class " + className + " not found", Debugger.DebugLevel.LOW);
        }

		return classType;
	}

    /// <summary>
    /// Gets the static value of class. Optionally parametes a default value if type is not found.
    /// </summary>
    /// <returns>
    /// The static value of class.
    /// </returns>
    /// <param name='className'>
    /// Class name.
    /// </param>
    /// <param name='fieldName'>
    /// Field name.
    /// </param>
    /// <param name='defaultValue'>
    /// Optional default value, returned if no type is found.
    /// </param>
    public static object GetStaticFieldOfClass(string className, string fieldName, object defaultValue = null)
	{
		return GetStaticFieldOfClass(GetClass(className), fieldName, defaultValue);
	}
	
	/// <summary>
	/// GetField without binding flags finds only public fields, and a null target reads the static
	/// value. defaultValue is returned only when the type or the field is missing, not when the
	/// stored value is null.
	/// </summary>
	public static object GetStaticFieldOfClass(Type classType, string fieldName, object defaultValue = null)
    {
        if(classType == null)
        {
            return defaultValue;
        }

		fieldInfo = classType.GetField(fieldName);

		if(fieldInfo == null)
		{
			Debugger.LogError("Static Field " + fieldName +" not found in class " + classType, Debugger.DebugLevel.LOW);

			return defaultValue;
		}
		
		return fieldInfo.GetValue(null);
	}
	
	public static void SetStaticFieldOfClass(Type classType, string fieldName, object value)
	{
        if(classType == null)
        {
            return;
        }

		// FieldInfo.SetValue throws when the value cannot be assigned to the field's type.
		fieldInfo = classType.GetField(fieldName);
		
		if(fieldInfo == null)
		{
			Debugger.LogError("Static Field " + fieldName +" not found in class " + classType, Debugger.DebugLevel.LOW);
		}
		else
		{
			fieldInfo.SetValue(null, value);
		}
	}
	
	public static void SetFieldOfClass(Type classType, object instance, string fieldName, object value)
	{
		// The instance's runtime type must equal classType exactly, so an instance of a derived
		// class is skipped without logging.
		if(classType == null || instance == null || instance.GetType() != classType)return;

		fieldInfo = classType.GetField(fieldName);
		
		if(fieldInfo == null)
		{
			Debugger.LogError("Field " + fieldName +" not found in class " + classType, Debugger.DebugLevel.LOW);
		}
		else
		{
			fieldInfo.SetValue(instance, value);
		}
	}

	public static object GetStaticPropertyOfClass(string className, string propertyName, object defaultValue = null)
	{
		return GetStaticPropertyOfClass(GetClass(className), propertyName, defaultValue);
	}
	
	public static object GetStaticPropertyOfClass(Type classType, string propertyName, object defaultValue = null)
	{
		if(classType == null)
		{
			return defaultValue;
		}
		
		propertyInfo = classType.GetProperty(propertyName);
		
		if(propertyInfo == null)
		{
			Debugger.LogError("Static Property " + propertyName +" not found in class " + classType, Debugger.DebugLevel.LOW);
			
			return defaultValue;
		}
		
		// Passing null for the target and for the index arguments means only non-indexed static
		// properties can be read.
		return propertyInfo.GetValue(null, null);
	}
	
	public static object CallStaticFunctionOfClass(string className, string methodName, object[] data)
	{
		return CallStaticFunctionOfClass(GetClass(className), methodName, data);
	}
	
	public static object CallStaticFunctionOfClass(Type classType, string methodName, object[] data)
	{
        if(classType == null)
        {
            return null;
        }

		// A lookup by name alone throws AmbiguousMatchException when the type has overloads of
		// that name, and data must match the parameters of the method found.
		method = classType.GetMethod(methodName);
		
		if(method == null)
		{
			Debugger.LogError("Static Method " + methodName +" not found in class " + classType, Debugger.DebugLevel.LOW);
			
			return null;
		}
		
		// For a static method the target argument is ignored, so passing the Type object does not
		// affect the call.
		return method.Invoke(classType, data);
	}

    public static Action GetStaticFunction(string className, string methodName)
    {
        return GetStaticFunction(GetClass(className), methodName);
    }

    public static Action GetStaticFunction(Type classType, string methodName)
    {
        if (classType == null)
        {
            return null;
        }

        method = classType.GetMethod(methodName);

        if (method == null)
        {
            Debugger.LogError("Static Method " + methodName + " not found in class " + classType, Debugger.DebugLevel.LOW);

            return null;
        }

        // CreateDelegate throws unless the method is static, takes no parameters and returns void,
        // as Action requires.
        return (Action)Delegate.CreateDelegate(typeof(Action), method);
    }
}
