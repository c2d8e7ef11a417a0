using UnityEngine;
using UnityEngine.SceneManagement;

public class OverLineChecker : MonoBehaviour
{
    public float timeOver = 1;
    private float timer;
    private bool keepItem;
    private int inside;

    private void Update()
    {
        if(keepItem)
        {
            timer += Time.deltaTime;

            // Restarts once fruit has stayed for longer than timeOver seconds in total; all leaving
            // resets the count.
            if(timer > timeOver)
            {
                SceneManager.LoadScene("GameScene");
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        inside++;
        // Only fruit entering from above the line starts the timer.
        if (collision.transform.position.y > transform.position.y)
            keepItem = true;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // The last fruit to leave clears the state.
        if (--inside > 0) return;
        timer = 0;
        keepItem = false;
    }
}
