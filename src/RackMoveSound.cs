/*
 * Plays this object's AudioSource while at least one rack is registered as moving. Racks add
 * themselves through AddMovingRack and remove themselves through RemoveMovingRack; the sound
 * starts on the first entry and stops when the list empties.
 */
using System.Collections.Generic;
using UnityEngine;

public class RackMoveSound : MonoBehaviour
{
    private List<GameObject> allMovingRack = new List<GameObject>();

    // Update is called once per frame
    void Update()
    {
        // Outside Normal the list is cleared, so racks added before a level ends are not left in
        // it afterwards.
        if (GameInfo.nowGameState != GameInfo.GameState.Normal)
        {
            if (GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Stop();
            }

            allMovingRack.Clear();

            return;
        }
    }

    public void AddMovingRack(GameObject rackObj)
    {
        // Same reset as in Update, so a rack that starts moving outside Normal is not counted.
        if (GameInfo.nowGameState != GameInfo.GameState.Normal)
        {
            if (GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Stop();
            }

            allMovingRack.Clear();

            return;
        }

        // Each rack is held once, so a single remove takes it out however often it was added.
        if (!allMovingRack.Contains(rackObj))
        {
            allMovingRack.Add(rackObj);
        }
        if (allMovingRack.Count > 0 && !GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Play();
        }
    }

    public void RemoveMovingRack(GameObject rackObj)
    {
        if (GameInfo.nowGameState != GameInfo.GameState.Normal)
        {
            if (GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Stop();
            }

            allMovingRack.Clear();

            return;
        }

        if (allMovingRack.Contains(rackObj))
        {
            allMovingRack.Remove(rackObj);
        }
        if (allMovingRack.Count <= 0 && GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Stop();
        }
    }
}
