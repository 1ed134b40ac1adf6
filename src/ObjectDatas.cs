/*
 * Serializable record of one placed object. It holds name, type, elevation and wall-fit flags,
 * brush parent name, material names, box collider size and centre, and position, rotation and
 * scale.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class ObjectDatas
{
	public string objectName;

	public string objectType;

	public bool canChangeElevation;

	public bool autoFitWithWall;

	public string brushParentName;

	public List<string> materialsList = new List<string>();

	public MyVector3 objectBoxColiderSize;

	public MyVector3 objectBoxColiderCenter;

	public MyVector3 objectPosition;

	public MyVector3 objectRotation;

	public MyVector3 objectScale;

	public ObjectDatas(string oN, string oT, bool cCE, bool aFWW, string bPN, List<string> mL, MyVector3 oBCS, MyVector3 oBCC, MyVector3 oP, MyVector3 oR, MyVector3 oS)
	{
		objectName = oN;
		objectType = oT;
		canChangeElevation = cCE;
		autoFitWithWall = aFWW;
		brushParentName = bPN;
		// The list is stored by reference, so later edits to the caller's list also show here.
		materialsList = mL;
		objectBoxColiderSize = oBCS;
		objectBoxColiderCenter = oBCC;
		objectPosition = oP;
		objectRotation = oR;
		objectScale = oS;
	}
}
