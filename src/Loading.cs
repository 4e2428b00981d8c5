using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame until build scene 2 is fully streamed (progress 1), then scene 4
        // loads. The time scale is reset first in case play was paused.
        if (Application.GetStreamProgressForLevel(2) == 1)
        {
            GameObject.Find("MusicManager").GetComponent<MusicManager>().pauseMusic();
            Time.timeScale = 1;
            SceneManager.LoadScene(4);
        }
    }
}
