/*
 * Static logging helpers that write to the Unity console only in development builds or inside the
 * Windows or macOS editor; anywhere else each one does nothing, and the Report methods return an
 * empty string. The Report methods turn a collection into text, log it as one message and return
 * that same text.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Collections;


public class LogHandler : MonoBehaviour {

	public void Start()
	{

	}
	
	void Update () {
	
	}

	/// <summary>
	/// Each entry goes on its own line prefixed by iLevel dashes, in the table's enumeration order,
	/// and a nested hashtable is printed by recursing with iLevel + 1. For example, {a:1, b:{c:2}}
	/// at level 0 gives "Key: a Type:System.Int32 Value: 1", "Key: b Value: HASHTABLE", then "-Key:
	/// c ...". Each recursive call also logs its own part.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string ReportHashTable(Hashtable table, int iLevel)
	{
		// Debug.isDebugBuild is also true in the editor, so the platform checks only widen a
		// condition that every method below repeats.
		if(Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			String masterResult = "";
            foreach (DictionaryEntry myEntry in table)
			{
				if(myEntry.Value is Hashtable)
				{
					masterResult += "\n";
					for(int i = 0; i < iLevel; i ++)
					{
						masterResult += "-";
					}
					masterResult += "Key: " + myEntry.Key.ToString() + " ";


					masterResult += "Value: HASHTABLE";
					masterResult += ReportHashTable((Hashtable)myEntry.Value, iLevel + 1);
				}
				else
				{
					masterResult += "\n";
					for(int i = 0; i < iLevel; i++)
					{
						masterResult += "-";
					}
					masterResult += "Key: " + myEntry.Key.ToString() + " ";
					masterResult += "Type:" + myEntry.Value.GetType().ToString() + " Value: " + myEntry.Value.ToString();
				}
			}
			Debug.Log (masterResult);
			return masterResult;
		}
		else
		{
			return "";
		}
	}
	
	/// <summary>
	/// Writes one ToString line per element; an empty list logs and returns an empty string.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string ReportList(IList list)
	{
		if(Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			string masterResult = "";
			for(int i = 0; i < list.Count; i ++)
			{
				masterResult += list[i].ToString();
				masterResult += "\n";
			}
			Debug.Log(masterResult);
			return masterResult;
		}
		else
		{
			return "";
		}
	}

    /// <summary>
    /// Writes one "Key, Value" line per entry using ToString; unlike ReportHashTable, it does not
    /// expand nested collections.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ReportDictionary(IDictionary dict)
    {
        if (Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            string masterResult = "";
            foreach (DictionaryEntry entry in dict)
            {
                masterResult += "Key: " + entry.Key + ", Value: " + entry.Value + "\n";
            }
            Debug.Log(masterResult);
            return masterResult;
        }
        else
        {
            return "";
        }
    }
	
	/// <summary>
	/// info and debug go through Debug.Log, warn through Debug.LogWarning and fatal through
	/// Debug.LogError.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void info(string sText)
	{
		if(Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			Debug.Log ("INFO: " + sText);
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void debug(string sText)
	{
		if(Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			Debug.Log ("DEBUG: " + sText);
        }
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void warn(string sText)
	{
		if(Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			Debug.LogWarning ("DEBUG: " + sText);
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void fatal(string sText)
	{
		if(Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			Debug.LogError ("FATAL: " + sText);
		}
	}
}
