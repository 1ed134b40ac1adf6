/*
 * Floor design catalogue: a dictionary of string keys to name lists, plus a separate category
 * list.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class FloorDesignListDatas
{
	public Dictionary<string, List<string>> FloorDesignList = new Dictionary<string, List<string>>();

	public List<string> FloorDesignCategory = new List<string>();
}
