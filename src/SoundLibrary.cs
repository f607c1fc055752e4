/*
 * Maps group names to clip arrays, filled once in Awake from the inspector list. GetClipFromName
 * returns a random clip from the named group, or null for an unknown name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundLibrary : MonoBehaviour
{

    public SoundGroup[] soundGroups;
    Dictionary<string, AudioClip[]> groupDictionary = new Dictionary<string, AudioClip[]>();

    void Awake()
    {
        foreach (SoundGroup soundGroup in soundGroups)
        {
            // Dictionary.Add throws ArgumentException if two groups share a groupID.
            groupDictionary.Add(soundGroup.groupID, soundGroup.group);
        }

    }

    public AudioClip GetClipFromName(string name)
    {

        if (groupDictionary.ContainsKey(name))
        {
            AudioClip[] sounds = groupDictionary[name];
            // The integer Random.Range excludes its maximum, so the index runs from 0 to Length -
            // 1.
            return sounds[UnityEngine.Random.Range(0, sounds.Length)];
        }
        return null;
    }

    [Serializable]
    public class SoundGroup
    {
        public string groupID;
        public AudioClip[] group; // All audio clips inside this sound group
    }
}
