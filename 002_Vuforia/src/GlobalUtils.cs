using UnityEngine;
using System.Collections.Generic;

public static class GlobalUtils
{
    public static readonly string RotateTag = "RotateObj";

    /// <summary>
    /// The children are copied into a list, so the caller may change the hierarchy while iterating.
    /// </summary>
    public static List<Transform> GetChildCollection(this Transform obj)
    {
        List<Transform> childCollection = new List<Transform>();

        for(int i = 0; i < obj.childCount; i++)
        {
            childCollection.Add(obj.GetChild(i));
        }

        return childCollection;
    }

    /// <summary>
    /// The search covers descendants only, not obj itself. Deeper matches are added before their
    /// parent.
    /// </summary>
    public static void FindGameObjectsWithTagRecursive(this Transform obj, string tag, ref List<Transform> transList)
    {
        foreach(var item in obj.GetChildCollection())
        {
            if(item.childCount > 0)
            {
                FindGameObjectsWithTagRecursive(item, tag, ref transList);
            }

            if(item.tag == tag)
            {
                transList.Add(item);
            }
        }
    }

    /// <summary>
    /// A clip is shared by every object that plays it, so the event is added only when none with
    /// its function name is there yet.
    /// </summary>
    public static void AddEventOnce(this AnimationClip clip, AnimationEvent animEvent)
    {
        if (!System.Array.Exists(clip.events, e => e.functionName == animEvent.functionName))
        {
            clip.AddEvent(animEvent);
        }
    }
}
