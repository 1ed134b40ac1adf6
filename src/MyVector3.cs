/*
 * Serializable three-float vector used in saved design data.
 */
using System;

[Serializable]
public class MyVector3
{
    public float x;

    public float y;

    public float z;

    public MyVector3(float X, float Y, float Z)
    {
        x = X;
        y = Y;
        z = Z;
    }
}
