/*
 * Serializable record of one wall's finish, stored as wall name, type and value strings.
 */
using System;

[Serializable]
public class WallDatas
{
	public string wallName;

	public string type;

	public string value;

	public WallDatas(string WN, string T, string V)
	{
		wallName = WN;
		type = T;
		value = V;
	}
}
