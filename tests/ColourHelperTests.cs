/*
 * Checks that ToRGBHex clamps each channel to 0..1, truncates it times 255, and drops alpha.
 */
using UnityEngine;
using Xunit;

public class ColourHelperTests
{
    [Fact]
    public void HexCodeClampsAndTruncatesEachComponent()
    {
        Assert.Equal("FF7F00", ColourHelper.ToRGBHex(new Color(1f, 0.5f, 0f)));
        // 0.999 times 255 is 254.7, truncated to FE. -2 clamps to 00 and 7 to FF.
        Assert.Equal("FE00FF", ColourHelper.ToRGBHex(new Color(0.999f, -2f, 7f, 0.1f)));
    }
}
