using UnityEngine;

public class LobbyItemInfos
{
	public LobbyItemInfos()
	{
	}
}

/// <summary>
/// Holds a top-line string and a tag flag, filled by either set overload and read through the two
/// properties; the parameterless set clears them to empty and false.
/// </summary>
public class LobbyTopInfo
{
	string top_str;
	bool useTag;

	public LobbyTopInfo()
	{
	}

	public void set()
	{
		this.top_str = string.Empty;
		this.useTag = false;
	}

	public void set(string top_str, bool useTag)
	{
		this.top_str = top_str;
		this.useTag= useTag;
	}		

	public string String_top
	{
		get { return top_str;}
	}
	public bool Use_tag
	{
		get { return useTag; }
	}
}
