/*
 * Each LevelManager that wakes becomes the static Instance, replacing any earlier one.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;
    public bool restartOnDead;

    private void Awake()
    {
        Instance = this;
    }
}
