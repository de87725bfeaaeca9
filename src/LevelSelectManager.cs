using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelectManager : MonoBehaviour
{
    public static int Loading; // LevelClick sets 1 with the Level picked
    public static int Level;

    void Update()
    {
        if (Loading == 1)
        {
            Loading = 0;
            SceneManager.LoadScene(Level); // level N is build index N
        }
    }
}
