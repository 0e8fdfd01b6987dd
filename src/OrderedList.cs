/*
 * Keeps the items of a List sorted in ascending order of a float priority given with each item. A
 * parallel list of priorities, aligned by index, is updated together with the items.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class OrderedList<T> : List<T>
{
    /// <summary>
    /// The priority at index i belongs to the item at index i. That only holds while items are
    /// added and removed through the methods of this class.
    /// </summary>
    List<float> prioritys = new List<float>();

    public OrderedList () : base()
    {
    }

    /// <summary>
    /// Inserts before the first strictly greater priority, so equal priorities keep their insertion
    /// order. For example, with priorities [1, 3], adding 2 goes to index 1, while adding another 3
    /// goes to the end.
    /// </summary>
    public void Add(float priority, T newData)
    {
        int insertIndex = 0;
        bool insertFlag = false;

        //우선순위 배열 찾기
        for (int i = 0; i < prioritys.Count; i++)
        {
            if (prioritys[i] > priority)
            {
                insertIndex = i;
                insertFlag = true;
                break;
            }
        }

        //우선순위 대로 삽입
        if (insertFlag == true)
        {
            prioritys.Insert(insertIndex, priority);
            Insert(insertIndex, newData);
        }
        else
        {
            prioritys.Add(priority);
            // With a T argument this resolves to the inherited List Add, which appends the item.
            Add(newData);
        }
    }

    public float GetPriority(int index)
    {
        return prioritys[index];
    }

    /// <summary>
    /// Uses exact float equality and returns the first match, or -1 when no priority matches.
    /// </summary>
    public int GetIndex(float priority)
    {
        for (int i = 0; i < prioritys.Count; i++)
        {
            if (prioritys[i] == priority)
                return i;
        }

        return -1;
    }

    public void RemoveOrderedAt(int index)
    {
        prioritys.RemoveAt(index);
        RemoveAt(index);
    }

    public void RemoveOrdered(T item)
    {
        // Matches by Equals and removes only the first match.
        int index = this.FindIndex(otherItem => { return otherItem.Equals(item); });
        if (index != -1)
            RemoveOrderedAt(index);
    }

    public void ClearAll()
    {
        prioritys.Clear();
        Clear();
    }
}
