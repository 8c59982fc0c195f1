/*
 * Row of pinch slots whose active set depends on difficulty. Init shows only the slots whose grid
 * column matches the difficulty, empties every slot, and stores the used ones ordered by column.
 * As a result, the index in m_PinchSlots is the column order that GetColors and SetColors use.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPinchRow : MonoBehaviour
{
    public CPinchSlot[] m_AllSlots;

    public CPinchSlot[] m_PinchSlots = new CPinchSlot[0];

    public virtual void Init(EGameDifficulty gameDifficulty)
    {
        List<CPinchSlot> slots = new List<CPinchSlot>();

        foreach (CPinchSlot slot in m_AllSlots)
        {
            bool isUsed = slot.GetComponent<CGridColumn>().m_GameDifficulty == gameDifficulty;
            slot.gameObject.SetActive(isUsed);
            // Hidden slots are emptied too, so a later difficulty starts clean.
            slot.SetPinch(null);

            if (isUsed)
            {
                slots.Add(slot);
            }
        }

        slots.Sort((a, b) => a.GetComponent<CGridColumn>().m_Column.CompareTo(b.GetComponent<CGridColumn>().m_Column));
        m_PinchSlots = slots.ToArray();
    }

    public bool IsFull()
    {
        // A row with no slots counts as both full and empty.
        foreach (CPinchSlot slot in m_PinchSlots)
        {
            if (slot.GetPinch() == null)
            {
                return false;
            }
        }
        return true;
    }

    public bool IsEmpty()
    {
        foreach (CPinchSlot slot in m_PinchSlots)
        {
            if (slot.GetPinch() != null)
            {
                return false;
            }
        }
        return true;
    }

    public EPinchColor?[] GetColors()
    {
        EPinchColor?[] colors = new EPinchColor?[m_PinchSlots.Length];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = m_PinchSlots[i].GetPinchColor();
        }
        return colors;
    }

    public void SetColors(EPinchColor?[] colors)
    {
        for (int i = 0; i < m_PinchSlots.Length; i++)
        {
            // A shorter color array leaves the remaining slots empty; extra colors are ignored.
            m_PinchSlots[i].SetPinch(i < colors.Length ? colors[i] : null);
        }
    }
}
