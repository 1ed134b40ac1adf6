/*
 * Serializable object catalogue: a dictionary of string keys to name lists, the category names,
 * and name lists for canChangeElevation, autoFitWithWall and topToBottom.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class ObjectsListData
{
	public Dictionary<string, List<string>> ObjectsList = new Dictionary<string, List<string>>();

	public List<string> objectsCategory = new List<string>();

	public List<string> canChangeElevationList = new List<string>();

	public List<string> autoFitWithWall = new List<string>();

	public List<string> topToBottom = new List<string>();
}
