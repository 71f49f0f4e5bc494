/*
 * Decides whether an asset path belongs to the prefabs fetched on demand. A path qualifies when it
 * contains one of four folder prefixes, unless it also contains one of six listed prefab paths.
 * Both lists are static and are filled by the private constructor, which getInstance runs once
 * when it first creates the singleton.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicDownloadList 
{
	static DynamicDownloadList Instance;

	public static DynamicDownloadList getInstance()
    {
		if (Instance == null)
        {
			Instance = new DynamicDownloadList();
        }
		return Instance;

    }

	static List<string> list = new List<string>();
  static List<string> exList = new List<string>();
  private DynamicDownloadList()
    {
	list.Add("ui/common/prefab/cue/");
	list.Add("ui/common/prefab/cue2d/");
	list.Add("ui/common/prefab/role/");
  list.Add("ui/common/prefab/table/");

  exList.Add("ui/common/prefab/cue/100001.prefab");
  exList.Add("ui/common/prefab/cue2d/100121.prefab");
  exList.Add("ui/common/prefab/role/boy_200001.prefab");
  exList.Add("ui/common/prefab/role/girl_200001.prefab");
  exList.Add("ui/common/prefab/table/300002.prefab");
  exList.Add("ui/common/prefab/table/300002_snk.prefab");
    }

	/// <summary>
	/// Matches by substring rather than by prefix, so a path with extra leading folders still
	/// counts; the exclusion list is not consulted here.
	/// </summary>
	public bool isInList(string file)
    {
		bool result = false;
		for (int i = 0; i < list.Count; i++)
		{
			if (file.Contains(list[i]))
			{
                result = true;
				break;
			}
		}
		return result;
	}

  /// <summary>
  /// Exclusions win over folder matches. Example: ui/common/prefab/cue/100002.prefab returns true,
  /// while ui/common/prefab/cue/100001.prefab matches the cue folder and is then reset to false.
  /// </summary>
  public bool checkDynamicDownload(string path)
  {
    bool result = false;
    for (int i = 0; i < list.Count; i++)
    {
      if (path.Contains(list[i]))
      {
        result = true;
        break;
      }
    }

    for (int i = 0; i < exList.Count; i++)
    {
      if (path.Contains(exList[i]))
      {
        result = false;
        break;
      }
    }

    return result;
  }
}
