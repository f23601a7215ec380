/*
 * Holds six four-colour groups (two spotlight colours and two cube colours) and a shared static
 * cursor. getRandomColor jumps to a random group and leaves the cursor on the following one, so a
 * later getNextColor carries on cycling from there and wraps after the last group.
 */
using UnityEngine;

public class ColorManager : MonoBehaviour
{

    public static ColorGroup[] colorGroups1 = {
                                                    new ColorGroup(IntColor.parser(61, 135, 134), IntColor.parser(168, 219, 170), IntColor.parser(255, 255, 219), IntColor.parser(0,0,0)),
		                                            new ColorGroup(IntColor.parser(17, 158, 186), IntColor.parser(139, 197, 209), IntColor.parser(105,234,253), IntColor.parser(0,0,0)),
		                                            new ColorGroup(IntColor.parser(218, 75, 119), IntColor.parser(249, 238, 172), IntColor.parser(255,242,143),IntColor.parser(0,0,0)),
		                                            new ColorGroup(IntColor.parser(170, 91, 82), IntColor.parser(254, 163, 70), IntColor.parser(199,106,96), IntColor.parser(0,0,0)),
		                                            new ColorGroup(IntColor.parser(113, 113, 113), IntColor.parser(210, 228, 208), IntColor.parser(67,79,69), IntColor.parser(0,0,0)),
		                                            new ColorGroup(IntColor.parser(170, 91, 82), IntColor.parser(254, 163, 70), IntColor.parser(199,106,96), IntColor.parser(0,0,0))
                                                };

    private static int cunrrentIndex = 0;
    public static ColorGroup getRandomColor()
    {
        // The integer Range gives 0..5. Picking 5 returns group 5 and wraps the cursor to 0.
        cunrrentIndex = UnityEngine.Random.Range(0, colorGroups1.Length);
        ColorGroup toRet = colorGroups1[cunrrentIndex];
        cunrrentIndex++;
        if (cunrrentIndex == colorGroups1.Length) cunrrentIndex = 0;
        return toRet;
    }

    public static ColorGroup getNextColor()
    {
        // Returns the group under the cursor, then advances the cursor, wrapping to 0 after the
        // sixth group.
        ColorGroup toRet = colorGroups1[cunrrentIndex];
        cunrrentIndex++;
        if (cunrrentIndex == colorGroups1.Length) cunrrentIndex = 0;
        return toRet;
    }

    public class ColorGroup
    {
        public Color topSpoltLightColor, bottomSpoltLightColor;
        public Color cubeTopColor, cubeBottomColor;

        public ColorGroup(Color top, Color bottom, Color cubeTopColor, Color cubeBottomColor)
        {
            topSpoltLightColor = top;
            bottomSpoltLightColor = bottom;
            this.cubeTopColor = cubeTopColor;
            this.cubeBottomColor = cubeBottomColor;
        }
    }
    public class IntColor
    {
        public static Color parser(int r, int g, int b)
        {
            // Divides each 0–255 channel by 255 and leaves alpha at 1.
            return new Color(r / 255f, g / 255f, b / 255f);
        }
    }

    void ColorElementByIndex(int index)
    {
    }
}
