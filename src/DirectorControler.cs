/*
 * Adds each SetScore amount to a running total and shows it in the Score object's text.
 */
using UnityEngine;
using TMPro;

public class DirectorControler : MonoBehaviour
{
    private GameObject text;
    private int score;

    void Start()
    {
        text = GameObject.Find("Score");
    }

    public void SetScore(int score)
    {
        this.score += score;
        text.GetComponent<TextMeshProUGUI>().text = this.score.ToString();
    }
}
