/*
 * Clicking this object queues its level for loading through LevelSelectManager, but only once
 * saved progress has reached that level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.AI;

public class LevelClick : MonoBehaviour
{
    public int level = 1;


    private void OnMouseDown()
    {
        if (PlayerPrefs.GetInt("LevelReached") >= level)
        {
            LevelSelectManager.Loading = 1;
            LevelSelectManager.Level = level;
        }
    }
}
