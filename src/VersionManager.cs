/*
 * Lazily created singleton that runs file parsers in order to bring saved files up to the newest
 * format. The last parser in the array gives the current version number.
 */
using UnityEngine;

public class VersionManager
{
	private static VersionManager _instance;
	
	/// <summary>
	/// Ordered oldest to newest; GetCurrentVersion reads the last entry.
	/// </summary>
	private FilesParserBase[] filesParsers = new FilesParserBase[] { new FilesParserV1() };
	
	private bool upToDate;
	private bool startUpdate;
	
	public VersionManager() { }
	
	public static VersionManager Instance
	{
		
		get
		{
			if (_instance == null)
			{
				_instance = new VersionManager();
			}
			return _instance;
		}
	
	}
	
	public static void CleanInstance()
	{
		_instance = null;
	}
	
	public void UpdateToLastVersion()
	{
		// The first parser that reports the files use it only sets startUpdate, and each later
		// parser runs UpdatePreviousVersion. With a single parser nothing is updated. upToDate
		// limits this to one pass per instance.
		if (!upToDate)
		{
			for (int i = 0; i < filesParsers.Length; i++)
			{
				if (startUpdate)
				{
					filesParsers[i].UpdatePreviousVersion();
				}
				
				if (!startUpdate && filesParsers[i].DoesFilesUseThisParser())
				{
					startUpdate = true;
				}
			}
			
			upToDate = true;
		}
	}
	
    public int GetCurrentVersion()
    {
        return filesParsers[filesParsers.Length - 1].VersionNo;
    }
}
