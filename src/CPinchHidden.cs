/*
 * Row that fills its active slots with random colors, with or without repeats.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPinchHidden : CPinchRow
{
    public GameObject m_Sheet;

    public void Generate(int colorCount, bool allowDoubles)
    {
        List<int> colors = new List<int>();
        for (int c = 0; c < colorCount; c++)
        {
            colors.Add(c);
        }

        foreach (CPinchSlot slot in m_PinchSlots)
        {
            int index = Random.Range(0, colors.Count);
            slot.SetPinch((EPinchColor)colors[index]);

            // Removing each pick keeps the colors distinct. This needs colorCount to be at least
            // the slot count, or indexing an empty list throws.
            if (!allowDoubles)
            {
                colors.RemoveAt(index);
            }
        }
    }
}
