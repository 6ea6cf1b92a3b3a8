/*
 * A shared instance holds the start checkpoint, start objects and a repeat counter.
 */
using UnityEngine;

public class IngameReport
{
    public static readonly IngameReport Instance = new IngameReport();
    public Transform startCheckPoint;
    public GameObject[] startObjects;
    private int repeats;

    public void ResetRepeats()
    {
        repeats = 0;
    }
}
