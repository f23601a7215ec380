/*
 * Holds a fixed table of 19 colours and hands them out by index. The nested IntColor converts
 * 0–255 channel values into Unity colours.
 */
using UnityEngine;

public class CircleColorManager : MonoBehaviour
{
    public static Color[] strongColors = { 
		IntColor.parser(255, 0, 0), 
		IntColor.parser(255, 0, 127), 
		IntColor.parser(246, 0, 255), 
		IntColor.parser(183, 0, 255), 
		IntColor.parser(98, 0, 255), 
		IntColor.parser(0, 23, 255), 
		IntColor.parser(0, 171, 255), 
		IntColor.parser(0, 202, 255), 
		IntColor.parser(0, 255, 181), 
		IntColor.parser(0, 255, 160), 
		IntColor.parser(0, 255, 55), 
		IntColor.parser(188, 255, 0), 
		IntColor.parser(241, 255, 0), 
		IntColor.parser(255, 227, 0), 
		IntColor.parser(255, 206, 0), 
		IntColor.parser(255, 142, 0),
		IntColor.parser(255, 132, 0), 
		IntColor.parser(255, 90, 0),
		IntColor.parser (61, 135, 134)
	};

    /// <summary>
    /// Valid indexes are 0..18. There is no bounds check, so any other index throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static Color GetStrongColor(int index)
    {
        return strongColors[index];
    }

    public class IntColor
    {
        /// <summary>
        /// Divides each channel by 255: 255 becomes 1.0, 0 stays 0, and alpha is 1.
        /// </summary>
        public static Color parser(int r, int g, int b)
        {
            return new Color(r / 255f, g / 255f, b / 255f);
        }
    }
}
